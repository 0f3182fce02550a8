// Stand-in for the namespace Ufida.T.AA.UIP.UserDefineArticle, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.AA.UIP.UserDefineArticle
{
    internal static class NamespaceAnchor
    {
    }
}
