// Stand-in for the namespace Ufida.T.SA.UIP.CommonTask, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.UIP.CommonTask
{
    internal static class NamespaceAnchor
    {
    }
}
