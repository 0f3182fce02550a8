// Stand-in for the namespace Ufida.T.ST.Report.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.ST.Report.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
