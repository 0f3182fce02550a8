// Stand-in for the namespace Ufida.T.EAP.MultiLanguage.Uila, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.MultiLanguage.Uila
{
    internal static class NamespaceAnchor
    {
    }
}
