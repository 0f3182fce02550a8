// Stand-in for the namespace Ufida.T.SCM.DomainModels.BusinessDocuments.Vouchers.VouchersExtention, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.DomainModels.BusinessDocuments.Vouchers.VouchersExtention
{
    internal static class NamespaceAnchor
    {
    }
}
