// Stand-in for the namespace Ufida.T.SA.BE.DefaultImpl, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.BE.DefaultImpl
{
    internal static class NamespaceAnchor
    {
    }
}
