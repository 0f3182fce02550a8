// Stand-in for the namespace Ufida.T.EAP.Util.Lang, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Util.Lang
{
    internal static class NamespaceAnchor
    {
    }
}
