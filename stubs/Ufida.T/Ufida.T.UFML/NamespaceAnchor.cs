// Stand-in for the namespace Ufida.T.UFML, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UFML
{
    internal static class NamespaceAnchor
    {
    }
}
