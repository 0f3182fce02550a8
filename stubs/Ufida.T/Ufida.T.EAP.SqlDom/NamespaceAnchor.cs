// Stand-in for the namespace Ufida.T.EAP.SqlDom, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.SqlDom
{
    internal static class NamespaceAnchor
    {
    }
}
