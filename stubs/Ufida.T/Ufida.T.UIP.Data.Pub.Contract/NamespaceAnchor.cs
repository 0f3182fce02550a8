// Stand-in for the namespace Ufida.T.UIP.Data.Pub.Contract, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UIP.Data.Pub.Contract
{
    internal static class NamespaceAnchor
    {
    }
}
