// Stand-in for Ufida.T.MP.DTO.IntendSaleOrderSysncReference, which no part holds: written from its callers.

namespace Ufida.T.MP.DTO
{
    public class IntendSaleOrderSysncReference : Ufida.T.UA.MP.AbstractSyncReference
    {
    }
}
