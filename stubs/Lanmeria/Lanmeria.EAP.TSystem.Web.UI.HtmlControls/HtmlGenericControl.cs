// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl: System.Web's HtmlGenericControl, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.HtmlControls
{
    public class HtmlGenericControl : System.Web.UI.HtmlControls.HtmlGenericControl
    {
        public HtmlGenericControl()
        {
        }

        public HtmlGenericControl(string tag) : base(tag)
        {
        }

        public void AddStyle(string p0)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }

        public bool MustRenderHtml { get; set; }

        /// <summary>The control's style, by System.Web's or the platform's names.</summary>
        public new Lanmeria.EAP.TSystem.Web.UI.WebControls.CssStyleCollectionBridge Style
        {
            get { return new Lanmeria.EAP.TSystem.Web.UI.WebControls.CssStyleCollectionBridge(base.Style); }
        }

        /// <summary>The platform's page that holds the control, or null.</summary>
        public new Lanmeria.EAP.TSystem.Web.UI.Page Page
        {
            get { return base.Page as Lanmeria.EAP.TSystem.Web.UI.Page; }
        }
    }
}
