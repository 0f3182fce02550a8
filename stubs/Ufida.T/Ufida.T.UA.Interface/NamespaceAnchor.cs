// Stand-in for the namespace Ufida.T.UA.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UA.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
