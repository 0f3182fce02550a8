// Stand-in for the namespace Ufida.T.UA.ARAP.FI, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UA.ARAP.FI
{
    internal static class NamespaceAnchor
    {
    }
}
