// Stand-in for Ufida.T.PRT.UIP.Config.PRTConfigManager, the portal's configuration: its pending businesses ship as data
// (Appserver/config/PendingBiz.xml).
using System.Linq;
using System.Xml.Linq;

namespace Ufida.T.PRT.UIP.Config
{
    public class PRTConfigManager
    {
        /// <summary>The pending businesses, as the data file lists them.</summary>
        public static PendingBizSection GetPendingBizSection()
        {
            return new PendingBizSection
            {
                PendingBizInfos = XDocument.Load(Ufida.T.EAP.Aop.AppserverConfig.Path("PendingBiz.xml")).Root.Elements("PendingBizInfo")
                    .Select(e => new Ufida.T.EAP.WebControls.PendingBizElement { Code = (string)e.Attribute("Code"), Name = (string)e.Attribute("Name"), BizCode = (string)e.Attribute("BizCode") })
                    .ToList()
            };
        }
    }
}
