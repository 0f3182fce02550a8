// Stand-in for the namespace Ufida.T.DI.Report.BP.Aggregation, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.DI.Report.BP.Aggregation
{
    internal static class NamespaceAnchor
    {
    }
}
