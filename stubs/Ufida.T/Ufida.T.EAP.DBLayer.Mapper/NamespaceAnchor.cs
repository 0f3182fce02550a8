// Stand-in for the namespace Ufida.T.EAP.DBLayer.Mapper, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.DBLayer.Mapper
{
    internal static class NamespaceAnchor
    {
    }
}
