// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlAnchor, which no part holds: written from its callers.

namespace Lanmeria.EAP.TSystem.Web.UI.HtmlControls
{
    public class HtmlAnchor : System.Web.UI.HtmlControls.HtmlAnchor
    {
    }
}
