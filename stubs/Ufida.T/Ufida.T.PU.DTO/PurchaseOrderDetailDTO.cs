// Stand-in for Ufida.T.PU.DTO.PurchaseOrderDetailDTO, which no part holds: written from its callers.

namespace Ufida.T.PU.DTO
{
    public class PurchaseOrderDetailDTO
    {
    }
}
