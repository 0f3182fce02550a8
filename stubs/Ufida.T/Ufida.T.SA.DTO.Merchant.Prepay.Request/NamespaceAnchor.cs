// Stand-in for the namespace Ufida.T.SA.DTO.Merchant.Prepay.Request, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.DTO.Merchant.Prepay.Request
{
    internal static class NamespaceAnchor
    {
    }
}
