// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.CompositeControl: System.Web's CompositeControl, as the platform's controls
// derive from it, rendering through the platform's writer.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public abstract class CompositeControl : CompositeControlBridge
    {
        protected new virtual HtmlTextWriterTag TagKey
        {
            get { return (HtmlTextWriterTag)WebTagKey; }
        }

        protected override System.Web.UI.HtmlTextWriterTag PlatformTagKey
        {
            get { return (System.Web.UI.HtmlTextWriterTag)TagKey; }
        }

        protected override void Render(System.Web.UI.HtmlTextWriter writer)
        {
            Render(HtmlTextWriter.From(writer));
        }

        protected virtual void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
        }

        protected override void RenderContents(System.Web.UI.HtmlTextWriter writer)
        {
            RenderContents(HtmlTextWriter.From(writer));
        }

        protected virtual void RenderContents(HtmlTextWriter writer)
        {
            base.RenderContents(writer);
        }

        protected override void AddAttributesToRender(System.Web.UI.HtmlTextWriter writer)
        {
            AddAttributesToRender(HtmlTextWriter.From(writer));
        }

        protected virtual void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
        }

        /// <summary>Adds CSS declarations ("name: value; ...") to the control's style.</summary>
        public void AddStyle(string style)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, style);
        }

        /// <summary>The platform's page that holds the control, or null.</summary>
        public new Page Page
        {
            get { return base.Page as Page; }
        }
    }
}
