// Stand-in for the namespace Ufida.T.SCM.IDao.DAO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.IDao.DAO
{
    internal static class NamespaceAnchor
    {
    }
}
