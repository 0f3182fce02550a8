// Stand-in for the namespace Lanmeria.TP.Web.Http, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.TP.Web.Http
{
    internal static class NamespaceAnchor
    {
    }
}
