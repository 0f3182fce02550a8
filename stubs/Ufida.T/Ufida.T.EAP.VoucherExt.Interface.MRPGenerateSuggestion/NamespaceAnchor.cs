// Stand-in for the namespace Ufida.T.EAP.VoucherExt.Interface.MRPGenerateSuggestion, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.VoucherExt.Interface.MRPGenerateSuggestion
{
    internal static class NamespaceAnchor
    {
    }
}
