// Stand-in for the namespace Ufida.T.EAP.Query.Domains.SqlExpress, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Query.Domains.SqlExpress
{
    internal static class NamespaceAnchor
    {
    }
}
