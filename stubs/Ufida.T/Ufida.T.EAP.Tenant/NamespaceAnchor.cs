// Stand-in for the namespace Ufida.T.EAP.Tenant, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Tenant
{
    internal static class NamespaceAnchor
    {
    }
}
