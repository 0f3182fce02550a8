// Stand-in for Ufida.T.BAP.Base.Log.OperationLog, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Base.Log
{
    public class OperationLog
    {
        public static void AddLog(string p0, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
