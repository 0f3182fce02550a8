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
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }

        public bool Selected { get; set; }

        /// <summary>The page's controls as the platform's: Add puts one in the page view.</summary>
        public new Lanmeria.EAP.TSystem.Web.UI.ControlCollection Controls
        {
            get { return new Lanmeria.EAP.TSystem.Web.UI.ControlCollection(base.Controls); }
        }
    }
}
