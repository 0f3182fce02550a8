// Stand-in for Ufida.T.EAP.WebControls.PageView: the platform's one page of a MultiPage, rendered as a div.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Ufida.T.EAP.WebControls
{
    public class PageView : WebControl
    {
        public PageView() : base(HtmlTextWriterTag.Div)
        {
        }

        public void AddStyle(string p0)
        {
            string style = Attributes["style"];
            Attributes["style"] = string.IsNullOrEmpty(style) ? p0 : style.TrimEnd(';') + ";" + p0;
        }

        public bool Selected { get; set; }
    }
}
