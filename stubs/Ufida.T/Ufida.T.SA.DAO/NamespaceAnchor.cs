// Stand-in for the namespace Ufida.T.SA.DAO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.DAO
{
    internal static class NamespaceAnchor
    {
    }
}
