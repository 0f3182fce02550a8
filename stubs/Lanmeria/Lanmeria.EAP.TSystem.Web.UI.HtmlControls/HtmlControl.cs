// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlControl: System.Web's HtmlControl, as the platform's controls derive from it.
// The platform's HtmlGenericControl derives from System.Web's own, so one given where this type is asked for converts
// to an HtmlControl that stands for it: its Style is that control's.
namespace Lanmeria.EAP.TSystem.Web.UI.HtmlControls
{
    public abstract class HtmlControl : System.Web.UI.HtmlControls.HtmlControl
    {
        /// <summary>The control that this one stands for; null when it stands for itself.</summary>
        private System.Web.UI.HtmlControls.HtmlControl target;

        protected HtmlControl()
        {
        }

        protected HtmlControl(string tag) : base(tag)
        {
        }

        /// <summary>The style of the control (of the one it stands for), by System.Web's or the platform's names.</summary>
        public new Lanmeria.EAP.TSystem.Web.UI.WebControls.CssStyleCollectionBridge Style
        {
            get { return new Lanmeria.EAP.TSystem.Web.UI.WebControls.CssStyleCollectionBridge((target ?? (System.Web.UI.HtmlControls.HtmlControl)this).Style); }
        }

        public static implicit operator HtmlControl(HtmlGenericControl control)
        {
            return control == null ? null : new Handle(control);
        }

        private sealed class Handle : HtmlControl
        {
            public Handle(System.Web.UI.HtmlControls.HtmlControl control) : base(control.TagName)
            {
                target = control;
                ID = control.ID;
            }
        }
    }
}
