// Stand-in for Ufida.T.UIP.Base.ExceptionHandler.UIPExcLogManager, the pages' log: each line goes to the platform's logger (LogManager, the host's log).
using System;

namespace Ufida.T.UIP.Base.ExceptionHandler
{
    public class UIPExcLogManager
    {
        private static readonly Ufida.T.EAP.Logging.ILog Logger = Ufida.T.EAP.Logging.LogManager.GetLogger("UIP");

        public static void AddLog(string msg)
        {
            Logger.Info(msg);
        }
    }
}
