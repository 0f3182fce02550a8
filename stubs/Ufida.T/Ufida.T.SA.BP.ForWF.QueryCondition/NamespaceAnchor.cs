// Stand-in for the namespace Ufida.T.SA.BP.ForWF.QueryCondition, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.BP.ForWF.QueryCondition
{
    internal static class NamespaceAnchor
    {
    }
}
