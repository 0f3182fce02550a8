// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlContainerControl, which no part holds: written from its callers.

namespace Lanmeria.EAP.TSystem.Web.UI.HtmlControls
{
    public class HtmlContainerControl : System.Web.UI.HtmlControls.HtmlContainerControl
    {
        protected HtmlContainerControl()
            : base()
        {
        }

        public HtmlContainerControl(string tag)
            : base(tag)
        {
        }

        /// <summary>A generic element (a div), as the platform's container: its content is the element's.</summary>
        public static implicit operator HtmlContainerControl(System.Web.UI.HtmlControls.HtmlGenericControl element)
        {
            return element == null ? null : new Of(element);
        }

        private sealed class Of : HtmlContainerControl
        {
            private readonly System.Web.UI.HtmlControls.HtmlContainerControl target;

            public Of(System.Web.UI.HtmlControls.HtmlContainerControl target)
                : base(target.TagName)
            {
                this.target = target;
                ID = target.ID;
            }

            public override string InnerHtml
            {
                get { return target.InnerHtml; }
                set { target.InnerHtml = value; }
            }
        }
    }
}
