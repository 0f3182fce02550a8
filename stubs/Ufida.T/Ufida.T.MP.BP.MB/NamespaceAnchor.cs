// Stand-in for the namespace Ufida.T.MP.BP.MB, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.MP.BP.MB
{
    internal static class NamespaceAnchor
    {
    }
}
