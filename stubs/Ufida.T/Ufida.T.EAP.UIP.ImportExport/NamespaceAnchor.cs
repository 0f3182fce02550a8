// Stand-in for the namespace Ufida.T.EAP.UIP.ImportExport, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.UIP.ImportExport
{
    internal static class NamespaceAnchor
    {
    }
}
