// Stand-in for Ufida.T.EAP.DataStruct.Context.MessageManager, the message broker's (RabbitMQ's) local manager: the broker is
// an outside server that is not rebuilt and doesn't run here, and its installer doesn't ship.
using System;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class MessageManager
    {
        /// <summary>Whether the message broker runs on this machine: no broker runs here.</summary>
        public static bool IsRabbitRunning()
        {
            return false;
        }

        /// <summary>The address of the broker's installer: none ships here, so none (empty).</summary>
        public static string GetUrlToDownloadRabbitmq()
        {
            return string.Empty;
        }
    }
}
