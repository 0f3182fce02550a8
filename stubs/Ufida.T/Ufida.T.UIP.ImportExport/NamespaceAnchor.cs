// Stand-in for the namespace Ufida.T.UIP.ImportExport, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UIP.ImportExport
{
    internal static class NamespaceAnchor
    {
    }
}
