// Stand-in for the namespace Lanmeria.EAP.RWS.UIP.Properties, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.RWS.UIP.Properties
{
    internal static class NamespaceAnchor
    {
    }
}
