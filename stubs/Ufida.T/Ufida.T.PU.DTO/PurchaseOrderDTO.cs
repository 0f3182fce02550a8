// Stand-in for Ufida.T.PU.DTO.PurchaseOrderDTO, which no part holds: written from its callers.

namespace Ufida.T.PU.DTO
{
    public class PurchaseOrderDTO
    {
    }
}
