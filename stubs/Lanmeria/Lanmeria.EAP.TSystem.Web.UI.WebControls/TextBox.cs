// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox: System.Web's TextBox, whose mode the platform names with its own enum.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class TextBox : System.Web.UI.WebControls.TextBox
    {
        public new TextBoxMode TextMode
        {
            get { return (TextBoxMode)base.TextMode; }
            set { base.TextMode = (System.Web.UI.WebControls.TextBoxMode)value; }
        }

        public void AddStyle(string p0)
        {
            string style = Attributes["style"];
            Attributes["style"] = string.IsNullOrEmpty(style) ? p0 : style.TrimEnd(';') + ";" + p0;
        }
    }
}
