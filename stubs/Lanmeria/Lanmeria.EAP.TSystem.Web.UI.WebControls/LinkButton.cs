// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.LinkButton: System.Web's LinkButton, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class LinkButton : System.Web.UI.WebControls.LinkButton
    {
    }
}
