// Stand-in for Ufida.T.MP.DTO.CommonFunctionHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class CommonFunctionHelper
    {
        public static string JoinOql(string dataRowAuth, string whereOql)
        {
            throw new NotImplementedException();
        }

        public static string JoinOql(string[] p0)
        {
            throw new NotImplementedException();
        }
    }
}
