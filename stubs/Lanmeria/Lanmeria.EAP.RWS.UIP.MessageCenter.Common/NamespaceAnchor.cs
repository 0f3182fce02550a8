// Stand-in for the namespace Lanmeria.EAP.RWS.UIP.MessageCenter.Common, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.RWS.UIP.MessageCenter.Common
{
    internal static class NamespaceAnchor
    {
    }
}
