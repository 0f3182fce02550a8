// Stand-in for Ufida.T.UIP.Base.ExceptionHandler.UIPExcLogManager, which no part holds: written from its callers.
using System;

namespace Ufida.T.UIP.Base.ExceptionHandler
{
    public class UIPExcLogManager
    {
        public static void AddLog(string msg)
        {
            throw new NotImplementedException();
        }
    }
}
