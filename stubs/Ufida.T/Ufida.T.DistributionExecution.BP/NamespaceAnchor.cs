// Stand-in for the namespace Ufida.T.DistributionExecution.BP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.DistributionExecution.BP
{
    internal static class NamespaceAnchor
    {
    }
}
