// Stand-in for the namespace Lanmeria.EAP.RWS.UIP.GZQ.Reports.T.STATICS.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.RWS.UIP.GZQ.Reports.T.STATICS.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
