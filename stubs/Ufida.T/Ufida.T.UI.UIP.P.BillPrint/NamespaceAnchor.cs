// Stand-in for the namespace Ufida.T.UI.UIP.P.BillPrint, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UI.UIP.P.BillPrint
{
    internal static class NamespaceAnchor
    {
    }
}
