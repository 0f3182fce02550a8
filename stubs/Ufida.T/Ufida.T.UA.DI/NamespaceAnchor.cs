// Stand-in for the namespace Ufida.T.UA.DI, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UA.DI
{
    internal static class NamespaceAnchor
    {
    }
}
