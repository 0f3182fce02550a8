// Stand-in for the namespace Ufida.T.AA.Utility, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.AA.Utility
{
    internal static class NamespaceAnchor
    {
    }
}
