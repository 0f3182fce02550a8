// Stand-in for the namespace Ufida.T.AA.CheckBillDTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.AA.CheckBillDTO
{
    internal static class NamespaceAnchor
    {
    }
}
