// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.PlaceHolder: System.Web's PlaceHolder, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class PlaceHolder : System.Web.UI.WebControls.PlaceHolder
    {
    }
}
