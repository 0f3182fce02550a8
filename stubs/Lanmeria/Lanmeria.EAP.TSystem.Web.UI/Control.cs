// Stand-in for Lanmeria.EAP.TSystem.Web.UI.Control, the TSystem mirror of System.Web.UI.Control. The TSystem web and
// html controls derive from System.Web's own classes, so one of them given where this type is asked for (a page's
// CollectControls) converts to a Control that stands for it: Target is the control itself.
namespace Lanmeria.EAP.TSystem.Web.UI
{
    public class Control : System.Web.UI.Control
    {
        /// <summary>The control that this one stands for; itself when it is not a handle.</summary>
        public System.Web.UI.Control Target { get; private set; }

        public Control()
        {
            Target = this;
        }

        private static Control For(System.Web.UI.Control control)
        {
            return control == null ? null : new Control { Target = control, ID = control.ID };
        }

        /// <summary>A control as the platform's: itself where it is one, else a Control that stands for it.</summary>
        public static Control Of(System.Web.UI.Control control)
        {
            return control as Control ?? For(control);
        }

        public static implicit operator Control(System.Web.UI.WebControls.WebControl control)
        {
            return For(control);
        }

        public static implicit operator Control(System.Web.UI.HtmlControls.HtmlControl control)
        {
            return For(control);
        }

        public static implicit operator Control(System.Web.UI.WebControls.PlaceHolder control)
        {
            return For(control);
        }

        public static implicit operator Control(System.Web.UI.UserControl control)
        {
            return For(control);
        }

        public static implicit operator Control(System.Web.UI.WebControls.Literal control)
        {
            return For(control);
        }

        public static implicit operator Control(System.Web.UI.WebControls.HiddenField control)
        {
            return For(control);
        }

        /// <summary>A cast of a handle to a web or html control: the control that it stands for.</summary>
        public static explicit operator System.Web.UI.WebControls.WebControl(Control control)
        {
            return control == null ? null : (System.Web.UI.WebControls.WebControl)control.Target;
        }

        public static explicit operator System.Web.UI.HtmlControls.HtmlControl(Control control)
        {
            return control == null ? null : (System.Web.UI.HtmlControls.HtmlControl)control.Target;
        }

        public override bool Visible
        {
            get { return Target == this ? base.Visible : Target.Visible; }
            set { if (Target == this) base.Visible = value; else Target.Visible = value; }
        }
    }
}
