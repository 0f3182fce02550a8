// Stand-in for Lanmeria.EAP.RWS.Base.Contexts.ControlContext: the context of an RWS user control (what PageLoadContext is for a
// page).
namespace Lanmeria.EAP.RWS.Base.Contexts
{
    public class ControlContext : PageLoadContext
    {
    }
}
