// Stand-in for Ufida.T.EAP.Data.DataAuthSqlBuilder, which no part holds: the data rights condition of a function's query.
using System;

namespace Ufida.T.EAP.Data
{
    public class DataAuthSqlBuilder
    {
        /// <summary>No data rights are set up in this program (nothing keeps row rules): no condition, an empty string.</summary>
        public string GetDataAuthSql(string p0, string p1, string p2)
        {
            return string.Empty;
        }
    }
}
