// Stand-in for the namespace TSystem.Web.UI.WebControls, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace TSystem.Web.UI.WebControls
{
    internal static class NamespaceAnchor
    {
    }
}
