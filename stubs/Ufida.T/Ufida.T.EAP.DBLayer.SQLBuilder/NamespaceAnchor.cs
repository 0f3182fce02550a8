// Stand-in for the namespace Ufida.T.EAP.DBLayer.SQLBuilder, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.DBLayer.SQLBuilder
{
    internal static class NamespaceAnchor
    {
    }
}
