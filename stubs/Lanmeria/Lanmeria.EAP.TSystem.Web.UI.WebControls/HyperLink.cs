// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink: a platform control (a TSystem Control, as the pages
// find it among a page's controls) that renders as System.Web's HyperLink, which it holds (not as a child: the link
// has no controls of its own).
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class HyperLink : Lanmeria.EAP.TSystem.Web.UI.Control
    {
        private readonly System.Web.UI.WebControls.HyperLink link = new System.Web.UI.WebControls.HyperLink();

        public bool MustRenderHtml { get; set; }

        public string Text
        {
            get { return link.Text; }
            set { link.Text = value; }
        }

        public string NavigateUrl
        {
            get { return link.NavigateUrl; }
            set { link.NavigateUrl = value; }
        }

        public string CssClass
        {
            get { return link.CssClass; }
            set { link.CssClass = value; }
        }

        public bool Enabled
        {
            get { return link.Enabled; }
            set { link.Enabled = value; }
        }

        public System.Web.UI.AttributeCollection Attributes
        {
            get { return link.Attributes; }
        }

        /// <summary>The link renders under this control's ID.</summary>
        protected override void Render(System.Web.UI.HtmlTextWriter writer)
        {
            if (ID != null)
            {
                link.Attributes["id"] = ClientID;
            }
            link.RenderControl(writer);
        }
    }
}
