// Stand-in for Ufida.T.EAP.WebControls.MultiPage: the platform's the pages that a tab strip switches between, rendered as a div.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Ufida.T.EAP.WebControls
{
    public class MultiPage : WebControl
    {
        public MultiPage() : base(HtmlTextWriterTag.Div)
        {
        }

        public int SelectedIndex { get; set; }
        public System.Collections.Generic.List<dynamic> PageViews { get; set; }

        public void AddStyle(string p0)
        {
            throw new System.NotImplementedException();
        }

        public bool MustRenderHtml { get; set; }
    }
}
