// Stand-in for Ufida.T.MP.DTO.PurchaseForReceiveQuantityStruct, which no part holds: written from its callers.

namespace Ufida.T.MP.DTO
{
    public class PurchaseForReceiveQuantityStruct
    {
    }
}
