// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.RadioButtonList: System.Web's RadioButtonList, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class RadioButtonList : System.Web.UI.WebControls.RadioButtonList
    {
    }
}
