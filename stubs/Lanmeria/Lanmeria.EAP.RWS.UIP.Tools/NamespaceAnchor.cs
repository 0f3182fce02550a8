// Stand-in for the namespace Lanmeria.EAP.RWS.UIP.Tools, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.RWS.UIP.Tools
{
    internal static class NamespaceAnchor
    {
    }
}
