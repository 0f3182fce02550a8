// Stand-in for the namespace Ufida.T.EAP.PersisterImpl.SqlBuilder, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.PersisterImpl.SqlBuilder
{
    internal static class NamespaceAnchor
    {
    }
}
