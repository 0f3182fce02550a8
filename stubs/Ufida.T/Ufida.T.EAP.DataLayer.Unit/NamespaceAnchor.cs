// Stand-in for the namespace Ufida.T.EAP.DataLayer.Unit, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.DataLayer.Unit
{
    internal static class NamespaceAnchor
    {
    }
}
