// Stand-in for the namespace Ufida.T.EAP.DataAuth.CollectSQL.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.DataAuth.CollectSQL.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
