// Stand-in for the namespace Ufida.T.UA.MP.ManufactureReport.SourceAndTraceRelation, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UA.MP.ManufactureReport.SourceAndTraceRelation
{
    internal static class NamespaceAnchor
    {
    }
}
