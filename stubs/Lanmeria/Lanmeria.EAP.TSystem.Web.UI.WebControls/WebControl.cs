// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.WebControl: System.Web's WebControl, as the platform's controls derive from it,
// rendering through the platform's writer.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class WebControl : WebControlBridge
    {
        protected WebControl()
        {
        }

        public WebControl(System.Web.UI.HtmlTextWriterTag tag) : base(tag)
        {
        }

        /// <summary>The control's style, by System.Web's or the platform's names.</summary>
        public new CssStyleCollectionBridge Style
        {
            get { return new CssStyleCollectionBridge(base.Style); }
        }

        public new BorderStyle BorderStyle
        {
            get { return (BorderStyle)base.BorderStyle; }
            set { base.BorderStyle = (System.Web.UI.WebControls.BorderStyle)value; }
        }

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
    }
}
