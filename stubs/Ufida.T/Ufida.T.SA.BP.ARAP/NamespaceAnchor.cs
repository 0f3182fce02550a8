// Stand-in for the namespace Ufida.T.SA.BP.ARAP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.BP.ARAP
{
    internal static class NamespaceAnchor
    {
    }
}
