// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.DropDownList: System.Web's DropDownList, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class DropDownList : System.Web.UI.WebControls.DropDownList
    {
        public void AddStyle(string p0)
        {
            string style = Attributes["style"];
            Attributes["style"] = string.IsNullOrEmpty(style) ? p0 : style.TrimEnd(';') + ";" + p0;
        }
    }
}
