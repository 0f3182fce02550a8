// Stand-in for the namespace Ufida.T.EAP.DBLayer.Base, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.DBLayer.Base
{
    internal static class NamespaceAnchor
    {
    }
}
