// Stand-in for the namespace Ufida.T.UI.UIP.P.Tree, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UI.UIP.P.Tree
{
    internal static class NamespaceAnchor
    {
    }
}
