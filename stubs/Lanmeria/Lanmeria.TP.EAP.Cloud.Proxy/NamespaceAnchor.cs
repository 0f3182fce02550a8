// Stand-in for the namespace Lanmeria.TP.EAP.Cloud.Proxy, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.TP.EAP.Cloud.Proxy
{
    internal static class NamespaceAnchor
    {
    }
}
