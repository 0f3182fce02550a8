// Stand-in for the namespace Ufida.T.EAP.Dal.SqlUtil, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Dal.SqlUtil
{
    internal static class NamespaceAnchor
    {
    }
}
