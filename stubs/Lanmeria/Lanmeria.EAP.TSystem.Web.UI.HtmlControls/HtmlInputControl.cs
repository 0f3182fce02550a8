// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputControl, which no part holds: written from its callers.

namespace Lanmeria.EAP.TSystem.Web.UI.HtmlControls
{
    public class HtmlInputControl : System.Web.UI.HtmlControls.HtmlInputControl
    {
        protected HtmlInputControl(string type)
            : base(type)
        {
        }

        /// <summary>A hidden field, as the platform's input control: its value is the field's.</summary>
        public static explicit operator HtmlInputControl(System.Web.UI.HtmlControls.HtmlInputHidden hidden)
        {
            return hidden == null ? null : new Of(hidden);
        }

        /// <summary>A text box, as the platform's input control: its value and name are the box's.</summary>
        public static explicit operator HtmlInputControl(System.Web.UI.HtmlControls.HtmlInputText text)
        {
            return text == null ? null : new Of(text);
        }

        private sealed class Of : HtmlInputControl
        {
            private readonly System.Web.UI.HtmlControls.HtmlInputControl target;

            public Of(System.Web.UI.HtmlControls.HtmlInputControl target)
                : base(target.Type)
            {
                this.target = target;
            }

            public override string Value
            {
                get { return target.Value; }
                set { target.Value = value; }
            }

            public override string Name
            {
                get { return target.Name; }
                set { target.Name = value; }
            }
        }
    }
}
