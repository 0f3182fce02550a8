// Stand-in for the namespace Ufida.T.XioMi.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.XioMi.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
