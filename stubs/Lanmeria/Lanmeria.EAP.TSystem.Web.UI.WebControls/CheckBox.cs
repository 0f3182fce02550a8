// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox: System.Web's CheckBox, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class CheckBox : System.Web.UI.WebControls.CheckBox
    {
        public void AddStyle(string p0)
        {
            throw new System.NotImplementedException();
        }
    }
}
