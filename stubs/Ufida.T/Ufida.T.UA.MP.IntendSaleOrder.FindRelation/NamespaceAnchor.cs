// Stand-in for the namespace Ufida.T.UA.MP.IntendSaleOrder.FindRelation, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UA.MP.IntendSaleOrder.FindRelation
{
    internal static class NamespaceAnchor
    {
    }
}
