// Stand-in for the namespace Ufida.T.EAP.GZQ.UIP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.GZQ.UIP
{
    internal static class NamespaceAnchor
    {
    }
}
