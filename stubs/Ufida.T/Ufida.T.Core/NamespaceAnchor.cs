// Stand-in for the namespace Ufida.T.Core, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Core
{
    internal static class NamespaceAnchor
    {
    }
}
