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
            string style = Attributes["style"];
            Attributes["style"] = string.IsNullOrEmpty(style) ? p0 : style.TrimEnd(';') + ";" + p0;
        }

        public bool MustRenderHtml { get; set; }
    }
}
