// Stand-in for the namespace Ufida.T.DI.DTS, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.DI.DTS
{
    internal static class NamespaceAnchor
    {
    }
}
