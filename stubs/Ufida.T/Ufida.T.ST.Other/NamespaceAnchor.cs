// Stand-in for the namespace Ufida.T.ST.Other, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.ST.Other
{
    internal static class NamespaceAnchor
    {
    }
}
