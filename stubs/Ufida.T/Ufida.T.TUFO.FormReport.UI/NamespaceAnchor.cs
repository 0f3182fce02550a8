// Stand-in for the namespace Ufida.T.TUFO.FormReport.UI, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.TUFO.FormReport.UI
{
    internal static class NamespaceAnchor
    {
    }
}
