// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.Button: System.Web's Button, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class Button : System.Web.UI.WebControls.Button
    {
    }
}
