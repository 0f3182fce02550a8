// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlControl: System.Web's HtmlControl, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.HtmlControls
{
    public abstract class HtmlControl : System.Web.UI.HtmlControls.HtmlControl
    {
        protected HtmlControl()
        {
        }

        protected HtmlControl(string tag) : base(tag)
        {
        }
    }
}
