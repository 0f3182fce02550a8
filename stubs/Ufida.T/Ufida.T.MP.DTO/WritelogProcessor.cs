// Stand-in for Ufida.T.MP.DTO.WritelogProcessor, which no part holds: written from its callers. Writes the planning
// runs' log lines (a message, with the exception where one is given) to the platform's log.
using System;

namespace Ufida.T.MP.DTO
{
    public class WritelogProcessor
    {
        public static void Execute(string p0, object p1)
        {
            Ufida.T.EAP.Logging.ILog log = Ufida.T.EAP.Logging.LogManager.GetLogger("MrpPra");
            if (p1 is Exception)
            {
                log.Warn(p0, (Exception)p1);
            }
            else
            {
                log.Info(p0);
            }
        }
    }
}
