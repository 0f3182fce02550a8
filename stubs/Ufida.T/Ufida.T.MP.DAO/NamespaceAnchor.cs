// Stand-in for the namespace Ufida.T.MP.DAO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.MP.DAO
{
    internal static class NamespaceAnchor
    {
    }
}
