// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.Literal: System.Web's Literal, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class Literal : System.Web.UI.WebControls.Literal
    {
    }
}
