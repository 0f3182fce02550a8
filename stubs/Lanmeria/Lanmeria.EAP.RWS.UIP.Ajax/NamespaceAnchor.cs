// Stand-in for the namespace Lanmeria.EAP.RWS.UIP.Ajax, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.RWS.UIP.Ajax
{
    internal static class NamespaceAnchor
    {
    }
}
