// Stand-in for the namespace Ufida.T.MP.BP.MRPBP.DistributSubstitutes, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.MP.BP.MRPBP.DistributSubstitutes
{
    internal static class NamespaceAnchor
    {
    }
}
