// Stand-in for the namespace Ufida.T.AR.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.AR.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
