// Stand-in for the namespace Ufida.T.ST.eContext, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.ST.eContext
{
    internal static class NamespaceAnchor
    {
    }
}
