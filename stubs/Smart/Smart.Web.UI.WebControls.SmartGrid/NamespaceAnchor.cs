// Stand-in for the namespace Smart.Web.UI.WebControls.SmartGrid, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Smart.Web.UI.WebControls.SmartGrid
{
    internal static class NamespaceAnchor
    {
    }
}
