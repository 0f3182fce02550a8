// Stand-in for the namespace Ufida.T.UIP.CommonDrillAnalyze, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UIP.CommonDrillAnalyze
{
    internal static class NamespaceAnchor
    {
    }
}
