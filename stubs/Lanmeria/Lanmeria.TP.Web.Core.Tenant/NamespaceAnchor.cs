// Stand-in for the namespace Lanmeria.TP.Web.Core.Tenant, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.TP.Web.Core.Tenant
{
    internal static class NamespaceAnchor
    {
    }
}
