// Stand-in for the namespace Ufida.T.AA.PubBusiness.UserDefineArticle, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.AA.PubBusiness.UserDefineArticle
{
    internal static class NamespaceAnchor
    {
    }
}
