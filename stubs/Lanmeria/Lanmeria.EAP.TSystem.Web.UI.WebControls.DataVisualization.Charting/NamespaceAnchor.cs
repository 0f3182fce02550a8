// Stand-in for the namespace Lanmeria.EAP.TSystem.Web.UI.WebControls.DataVisualization.Charting, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.TSystem.Web.UI.WebControls.DataVisualization.Charting
{
    internal static class NamespaceAnchor
    {
    }
}
