// Stand-in for the namespace Lanmeria.EAP.TSystem.Web.Security.Extensions, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.TSystem.Web.Security.Extensions
{
    internal static class NamespaceAnchor
    {
    }
}
