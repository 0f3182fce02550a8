// Stand-in for Ufida.T.EAP.Data.DataAuthSqlBuilder, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Data
{
    public class DataAuthSqlBuilder
    {
        public string GetDataAuthSql(string p0, string p1, string p2)
        {
            throw new NotImplementedException();
        }
    }
}
