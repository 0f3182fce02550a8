// Stand-in for Ufida.T.PRT.UIP.Config.PRTConfigManager, which no part holds: written from its callers.
using System;

namespace Ufida.T.PRT.UIP.Config
{
    public class PRTConfigManager
    {
        public static dynamic GetPendingBizSection()
        {
            throw new NotImplementedException();
        }
    }
}
