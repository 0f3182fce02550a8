// Stand-in for the namespace Ufida.T.EAP.Report.Control, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Report.Control
{
    internal static class NamespaceAnchor
    {
    }
}
