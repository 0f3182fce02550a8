// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlTitle: System.Web's HtmlTitle, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.HtmlControls
{
    public class HtmlTitle : System.Web.UI.HtmlControls.HtmlTitle
    {
    }
}
