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

        public string Text { get; set; }
        public string Value { get; set; }
        public string PageViewID { get; set; }

        public bool Selected { get; set; }

        public dynamic PageView { get; set; }

        public Tab(string p0, string iD)
        {
            throw new System.NotImplementedException();
        }

        public Tab(string p0)
        {
            throw new System.NotImplementedException();
        }

        public void AddStyle(string p0)
        {
            string style = Attributes["style"];
            Attributes["style"] = string.IsNullOrEmpty(style) ? p0 : style.TrimEnd(';') + ";" + p0;
        }
    }
}
