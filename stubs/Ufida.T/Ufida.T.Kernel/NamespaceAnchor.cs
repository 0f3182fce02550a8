// Stand-in for the namespace Ufida.T.Kernel, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Kernel
{
    internal static class NamespaceAnchor
    {
    }
}
