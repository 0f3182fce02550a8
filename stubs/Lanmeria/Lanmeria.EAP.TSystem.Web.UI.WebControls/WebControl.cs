// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.WebControl: System.Web's WebControl, as the platform's controls derive from it.
using System.Web.UI;

namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class WebControl : System.Web.UI.WebControls.WebControl
    {
        protected WebControl()
        {
        }

        public WebControl(HtmlTextWriterTag tag) : base(tag)
        {
        }
    }
}
