// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.ImageButton: System.Web's ImageButton, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class ImageButton : System.Web.UI.WebControls.ImageButton
    {
    }
}
