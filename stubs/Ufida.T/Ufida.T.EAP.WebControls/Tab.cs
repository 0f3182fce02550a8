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

        /// <summary>A tab of the text, with the value (the id of what it shows).</summary>
        public Tab(string p0, string iD) : this()
        {
            Text = p0;
            Value = iD;
        }

        public Tab(string p0) : this()
        {
            Text = p0;
        }

        public void AddStyle(string p0)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }
    }
}
