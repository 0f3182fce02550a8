// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.CompositeControl: System.Web's CompositeControl, as the platform's controls derive from it.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public abstract class CompositeControl : System.Web.UI.WebControls.CompositeControl
    {
    }
}
