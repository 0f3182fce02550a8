// Stand-in for Ufida.T.SCM.Base.SCMSQL, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public class SCMSQL
    {
        public static string BCNewRetailTableNameReplace(string p0)
        {
            throw new NotImplementedException();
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
