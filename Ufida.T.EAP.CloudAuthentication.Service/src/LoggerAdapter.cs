using Ufida.T.EAP.Logging;

namespace Ufida.T.EAP.CloudAuthentication.Service
{
    /// <summary>
    /// The licence service's log.
    /// </summary>
    public static class LoggerAdapter
    {
        /// <summary>
        /// All licence service messages go to the logger named CloudAuthentication.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("CloudAuthentication");

        public static void Info(string message)
        {
            log.Info(message);
        }

        public static void Error(string message)
        {
            log.Error(message);
        }
    }
}
