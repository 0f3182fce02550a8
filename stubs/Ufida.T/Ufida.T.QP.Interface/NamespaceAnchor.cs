// Stand-in for the namespace Ufida.T.QP.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.QP.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
