// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.RadioButton: System.Web's RadioButton, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class RadioButton : System.Web.UI.WebControls.RadioButton
    {
    }
}
