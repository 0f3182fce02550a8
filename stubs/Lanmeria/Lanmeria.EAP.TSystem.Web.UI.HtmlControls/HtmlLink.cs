// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlLink: System.Web's HtmlLink, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.HtmlControls
{
    public class HtmlLink : System.Web.UI.HtmlControls.HtmlLink
    {
    }
}
