// The bridge between System.Web's WebControl and the platform's: System.Web's TagKey reads the platform's, which can't overload it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public abstract class WebControlBridge : System.Web.UI.WebControls.WebControl
    {
        protected WebControlBridge()
        {
        }

        protected WebControlBridge(System.Web.UI.HtmlTextWriterTag tag) : base(tag)
        {
        }

        protected override System.Web.UI.HtmlTextWriterTag TagKey
        {
            get { return PlatformTagKey; }
        }

        /// <summary>The platform's TagKey, as System.Web's tag.</summary>
        protected abstract System.Web.UI.HtmlTextWriterTag PlatformTagKey { get; }

        /// <summary>System.Web's own TagKey.</summary>
        protected System.Web.UI.HtmlTextWriterTag WebTagKey
        {
            get { return base.TagKey; }
        }
    }
}
