// Stand-in for the namespace BAP.Web.UI.Utility, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace BAP.Web.UI.Utility
{
    internal static class NamespaceAnchor
    {
    }
}
