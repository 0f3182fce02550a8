// Stand-in for the namespace Ufida.T.TUFO.FormReport.UIP.Controler, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.TUFO.FormReport.UIP.Controler
{
    internal static class NamespaceAnchor
    {
    }
}
