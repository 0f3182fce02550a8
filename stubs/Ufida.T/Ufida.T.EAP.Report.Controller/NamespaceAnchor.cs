// Stand-in for the namespace Ufida.T.EAP.Report.Controller, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Report.Controller
{
    internal static class NamespaceAnchor
    {
    }
}
