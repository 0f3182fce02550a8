// Stand-in for the namespace Ufida.T.BD.DB.DataAccess, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BD.DB.DataAccess
{
    internal static class NamespaceAnchor
    {
    }
}
