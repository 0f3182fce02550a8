// Stand-in for the namespace Ufida.T.SA.UIP_RWS.UAW, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.UIP_RWS.UAW
{
    internal static class NamespaceAnchor
    {
    }
}
