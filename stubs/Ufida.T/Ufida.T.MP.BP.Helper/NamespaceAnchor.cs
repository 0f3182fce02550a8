// Stand-in for the namespace Ufida.T.MP.BP.Helper, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.MP.BP.Helper
{
    internal static class NamespaceAnchor
    {
    }
}
