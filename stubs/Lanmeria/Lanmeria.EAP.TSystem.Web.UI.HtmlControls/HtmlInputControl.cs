// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputControl, which no part holds: written from its callers.

namespace Lanmeria.EAP.TSystem.Web.UI.HtmlControls
{
    public class HtmlInputControl : System.Web.UI.HtmlControls.HtmlInputControl
    {
        protected HtmlInputControl(string type)
            : base(type)
        {
        }
    }
}
