// Stand-in for the namespace Ufida.T.MP.BP.MRPBP.Substitutes, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.MP.BP.MRPBP.Substitutes
{
    internal static class NamespaceAnchor
    {
    }
}
