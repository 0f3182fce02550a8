// Stand-in for Ufida.T.SCM.BusinessApplication.SCMAuthBP, which no part holds: written from its callers.
using System;

using Ufida.T.MP.DTO;

namespace Ufida.T.SCM.BusinessApplication
{
    public class SCMAuthBP
    {
        public static string GetVoucherDetailAuthSql(string fCondition, string p1, string p2)
        {
            throw new NotImplementedException();
        }

        public static string GetVoucherHeadAuthSql(string whereOql, string p1, string p2)
        {
            throw new NotImplementedException();
        }

        public static dynamic GetWholeVoucherAuthSql(string whereOql, string p1, string p2)
        {
            throw new NotImplementedException();
        }
    }
}
