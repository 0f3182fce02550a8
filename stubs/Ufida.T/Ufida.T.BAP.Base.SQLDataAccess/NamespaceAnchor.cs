// Stand-in for the namespace Ufida.T.BAP.Base.SQLDataAccess, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Base.SQLDataAccess
{
    internal static class NamespaceAnchor
    {
    }
}
