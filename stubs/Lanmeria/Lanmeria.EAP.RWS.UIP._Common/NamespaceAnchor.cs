// Stand-in for the namespace Lanmeria.EAP.RWS.UIP._Common, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.RWS.UIP._Common
{
    internal static class NamespaceAnchor
    {
    }
}
