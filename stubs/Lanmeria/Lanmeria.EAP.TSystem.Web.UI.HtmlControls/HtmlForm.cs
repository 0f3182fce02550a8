// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlForm: System.Web's HtmlForm, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.HtmlControls
{
    public class HtmlForm : System.Web.UI.HtmlControls.HtmlForm
    {
    }
}
