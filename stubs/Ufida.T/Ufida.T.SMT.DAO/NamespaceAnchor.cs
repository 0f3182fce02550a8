// Stand-in for the namespace Ufida.T.SMT.DAO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SMT.DAO
{
    internal static class NamespaceAnchor
    {
    }
}
