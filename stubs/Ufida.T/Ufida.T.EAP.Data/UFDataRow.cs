// Stand-in for Ufida.T.EAP.Data.UFDataRow, which no part holds: a row of a UFDataTable, its columns by name.
using System;
using System.Data;

namespace Ufida.T.EAP.Data
{
    public class UFDataRow
    {
        private readonly DataRow row;

        public UFDataRow(DataRow row)
        {
            this.row = row;
        }

        /// <summary>The column's value; null where it is NULL.</summary>
        public dynamic this[string name]
        {
            get { return row[name] == DBNull.Value ? null : row[name]; }
            set { row[name] = value ?? DBNull.Value; }
        }

        public dynamic GetValue(string p0)
        {
            return this[p0];
        }
    }
}
