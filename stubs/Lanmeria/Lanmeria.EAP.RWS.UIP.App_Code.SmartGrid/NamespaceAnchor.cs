// Stand-in for the namespace Lanmeria.EAP.RWS.UIP.App_Code.SmartGrid, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.RWS.UIP.App_Code.SmartGrid
{
    internal static class NamespaceAnchor
    {
    }
}
