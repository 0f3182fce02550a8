// Stand-in for the namespace Ufida.T.IA.Impl.ARAP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.IA.Impl.ARAP
{
    internal static class NamespaceAnchor
    {
    }
}
