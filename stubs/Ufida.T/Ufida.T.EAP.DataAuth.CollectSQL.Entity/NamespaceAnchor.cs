// Stand-in for the namespace Ufida.T.EAP.DataAuth.CollectSQL.Entity, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.DataAuth.CollectSQL.Entity
{
    internal static class NamespaceAnchor
    {
    }
}
