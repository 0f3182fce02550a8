// Stand-in for Ufida.T.MP.DTO.SCMAuthBP, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class SCMAuthBP
    {
        public static string GetVoucherDetailAuthSql(string fCondition, string p1, string p2)
        {
            throw new NotImplementedException();
        }
    }
}
