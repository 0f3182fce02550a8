// Stand-in for the namespace Lanmeria.EAP.ServiceProxy, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.ServiceProxy
{
    internal static class NamespaceAnchor
    {
    }
}
