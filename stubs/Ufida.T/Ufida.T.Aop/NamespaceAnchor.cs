// Stand-in for the namespace Ufida.T.Aop, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Aop
{
    internal static class NamespaceAnchor
    {
    }
}
