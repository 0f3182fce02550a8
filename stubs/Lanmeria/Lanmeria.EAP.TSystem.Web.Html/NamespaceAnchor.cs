// Stand-in for the namespace Lanmeria.EAP.TSystem.Web.Html, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.TSystem.Web.Html
{
    internal static class NamespaceAnchor
    {
    }
}
