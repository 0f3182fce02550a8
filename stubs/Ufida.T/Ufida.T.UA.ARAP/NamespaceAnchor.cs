// Stand-in for the namespace Ufida.T.UA.ARAP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UA.ARAP
{
    internal static class NamespaceAnchor
    {
    }
}
