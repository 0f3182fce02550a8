// Stand-in for the namespace Ufida.T.EAP.DataLayer, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.DataLayer
{
    internal static class NamespaceAnchor
    {
    }
}
