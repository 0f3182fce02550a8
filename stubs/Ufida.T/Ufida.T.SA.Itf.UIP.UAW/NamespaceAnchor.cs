// Stand-in for the namespace Ufida.T.SA.Itf.UIP.UAW, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.Itf.UIP.UAW
{
    internal static class NamespaceAnchor
    {
    }
}
