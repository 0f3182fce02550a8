// Stand-in for Ufida.T.EAP.DataStruct.Context.MessageManager, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class MessageManager
    {
        public static bool IsRabbitRunning()
        {
            throw new NotImplementedException();
        }

        public static string GetUrlToDownloadRabbitmq()
        {
            throw new NotImplementedException();
        }
    }
}
