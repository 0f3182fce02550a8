// Stand-in for the namespace Ufida.T.UA.ST, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UA.ST
{
    internal static class NamespaceAnchor
    {
    }
}
