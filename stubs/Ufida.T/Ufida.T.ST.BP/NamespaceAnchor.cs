// Stand-in for the namespace Ufida.T.ST.BP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.ST.BP
{
    internal static class NamespaceAnchor
    {
    }
}
