// Stand-in for the name Lanmeria.EAP.TSystem.Web.UI.WebControls.Control, which a file aliases (using BusinessControl = ...):
// a namespace, not a type, since the files that import both TSystem.Web.UI and TSystem.Web.UI.WebControls name
// TSystem.Web.UI.Control as plain Control.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls.Control
{
    internal static class NamespaceAnchor
    {
    }
}
