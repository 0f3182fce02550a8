// Stand-in for the namespace Ufida.T.SM.BP.Const, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.BP.Const
{
    internal static class NamespaceAnchor
    {
    }
}
