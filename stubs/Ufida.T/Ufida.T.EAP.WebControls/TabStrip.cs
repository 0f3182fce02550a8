// Stand-in for Ufida.T.EAP.WebControls.TabStrip: the platform's a strip of tabs, rendered as a div.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Ufida.T.EAP.WebControls
{
    public class TabStrip : WebControl
    {
        public TabStrip() : base(HtmlTextWriterTag.Div)
        {
        }
    }
}
