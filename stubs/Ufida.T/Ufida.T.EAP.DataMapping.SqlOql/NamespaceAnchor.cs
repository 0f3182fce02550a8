// Stand-in for the namespace Ufida.T.EAP.DataMapping.SqlOql, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.DataMapping.SqlOql
{
    internal static class NamespaceAnchor
    {
    }
}
