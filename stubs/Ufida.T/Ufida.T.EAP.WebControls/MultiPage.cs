// Stand-in for Ufida.T.EAP.WebControls.MultiPage: the platform's the pages that a tab strip switches between, rendered as a div.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Ufida.T.EAP.WebControls
{
    public class MultiPage : Lanmeria.EAP.TSystem.Web.UI.WebControls.WebControl
    {
        public MultiPage() : base(HtmlTextWriterTag.Div)
        {
        }

        public int SelectedIndex { get; set; }
        /// <summary>The pages that it holds, rendered inside it in order.</summary>
        public System.Collections.Generic.List<dynamic> PageViews { get; set; } = new System.Collections.Generic.List<dynamic>();

        protected override void RenderContents(HtmlTextWriter writer)
        {
            base.RenderContents(writer);
            foreach (object item in PageViews)
            {
                Control control = item as Control;
                if (control != null)
                {
                    control.RenderControl(writer);
                }
            }
        }

        public void AddStyle(string p0)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }

        public bool MustRenderHtml { get; set; }
    }
}
