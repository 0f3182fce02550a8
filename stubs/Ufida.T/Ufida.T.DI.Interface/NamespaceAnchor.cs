// Stand-in for the namespace Ufida.T.DI.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.DI.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
