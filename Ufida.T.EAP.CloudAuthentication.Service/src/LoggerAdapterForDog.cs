using Ufida.T.EAP.Logging;

namespace Ufida.T.EAP.CloudAuthentication.Service
{
    /// <summary>
    /// The hardware and soft key services' log.
    /// </summary>
    public static class LoggerAdapterForDog
    {
        /// <summary>
        /// A separate logger name lets key-service output be configured apart from the licence log.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("CloudAuthentication.Dog");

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
