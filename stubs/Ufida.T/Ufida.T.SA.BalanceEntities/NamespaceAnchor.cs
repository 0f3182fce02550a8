// Stand-in for the namespace Ufida.T.SA.BalanceEntities, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.BalanceEntities
{
    internal static class NamespaceAnchor
    {
    }
}
