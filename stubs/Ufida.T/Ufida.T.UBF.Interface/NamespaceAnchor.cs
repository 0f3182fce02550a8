// Stand-in for the namespace Ufida.T.UBF.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UBF.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
