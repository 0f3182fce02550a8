// Stand-in for Ufida.T.EAP.WebControls.Tab: the platform's one tab of a tab strip, rendered as a div.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Ufida.T.EAP.WebControls
{
    public class Tab : WebControl
    {
        public Tab() : base(HtmlTextWriterTag.Div)
        {
        }
    }
}
