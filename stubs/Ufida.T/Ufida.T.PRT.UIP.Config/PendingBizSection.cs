// Stand-in for the portal configuration's section of pending businesses (PRTConfigManager.GetPendingBizSection).
using System.Collections.Generic;

namespace Ufida.T.PRT.UIP.Config
{
    public class PendingBizSection
    {
        public List<Ufida.T.EAP.WebControls.PendingBizElement> PendingBizInfos { get; set; }
    }
}
