// Stand-in for Ufida.T.SA.DTO.SCMLog, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SCMLog
    {
        public static void WriteLog(string p0, bool p1, string p2)
        {
            throw new NotImplementedException();
        }
    }
}
