// Stand-in for the namespace Ufida.T.AA.PriceStrategy.BP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.AA.PriceStrategy.BP
{
    internal static class NamespaceAnchor
    {
    }
}
