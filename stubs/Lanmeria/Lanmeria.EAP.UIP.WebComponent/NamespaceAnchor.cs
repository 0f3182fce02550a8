// Stand-in for the namespace Lanmeria.EAP.UIP.WebComponent, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.UIP.WebComponent
{
    internal static class NamespaceAnchor
    {
    }
}
