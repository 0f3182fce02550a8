// Stand-in for the namespace Ufida.T.SA.DTO.SearchExternalVoucher, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.DTO.SearchExternalVoucher
{
    internal static class NamespaceAnchor
    {
    }
}
