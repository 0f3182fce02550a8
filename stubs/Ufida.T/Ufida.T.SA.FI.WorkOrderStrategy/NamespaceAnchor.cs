// Stand-in for the namespace Ufida.T.SA.FI.WorkOrderStrategy, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.FI.WorkOrderStrategy
{
    internal static class NamespaceAnchor
    {
    }
}
