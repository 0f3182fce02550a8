// Stand-in for Ufida.T.SCM.Base.SCMSQL, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public class SCMSQL
    {
        /// <summary>The SQL as given: it would name the new retail's own tables for the retail ones where the new retail
        /// is on, and the new retail's tables aren't here (RE_Retail stands).</summary>
        public static string BCNewRetailTableNameReplace(string p0)
        {
            return p0;
        }

        public static string ReplaceCreditItemSqlForAudit(string sql, bool isControlBySave)
        {
            throw new NotImplementedException();
        }

        public static string GetRowNumberForTurnPageSql(string orderBy)
        {
            throw new NotImplementedException();
        }
    }
}
