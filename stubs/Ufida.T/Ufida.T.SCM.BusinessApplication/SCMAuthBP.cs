// Stand-in for Ufida.T.SCM.BusinessApplication.SCMAuthBP, which no part holds: adds the user's row rights to a voucher
// query's where. No row rights are kept here (RowAuthService), so the where stays as it is.
using System;

namespace Ufida.T.SCM.BusinessApplication
{
    public class SCMAuthBP
    {
        public static string GetVoucherDetailAuthSql(string fCondition, string p1, string p2)
        {
            return fCondition;
        }

        public static string GetVoucherHeadAuthSql(string whereOql, string p1, string p2)
        {
            return whereOql;
        }

        public static dynamic GetWholeVoucherAuthSql(string whereOql, string p1, string p2)
        {
            return whereOql;
        }
    }
}
