// Stand-in for the namespace Ufida.T.DB, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.DB
{
    internal static class NamespaceAnchor
    {
    }
}
