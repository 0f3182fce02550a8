// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputCheckBox: System.Web's HtmlInputCheckBox, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.HtmlControls
{
    public class HtmlInputCheckBox : System.Web.UI.HtmlControls.HtmlInputCheckBox
    {
        public void AddStyle(string p0)
        {
            string style = Attributes["style"];
            Attributes["style"] = string.IsNullOrEmpty(style) ? p0 : style.TrimEnd(';') + ";" + p0;
        }
    }
}
