// Stand-in for the namespace Lanmeria.TP.Web.App, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.TP.Web.App
{
    internal static class NamespaceAnchor
    {
    }
}
