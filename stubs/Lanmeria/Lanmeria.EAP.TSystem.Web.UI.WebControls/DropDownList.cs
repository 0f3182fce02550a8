// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.DropDownList: System.Web's DropDownList, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class DropDownList : System.Web.UI.WebControls.DropDownList
    {
        public void AddStyle(string p0)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }
    }
}
