// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlTableRow, which no part holds: written from its callers.

namespace Lanmeria.EAP.TSystem.Web.UI.HtmlControls
{
    public class HtmlTableRow : System.Web.UI.HtmlControls.HtmlTableRow
    {
    }
}
