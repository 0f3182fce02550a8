// Stand-in for the namespace Ufida.T.B2B.Interface.DocumentMerge, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.B2B.Interface.DocumentMerge
{
    internal static class NamespaceAnchor
    {
    }
}
