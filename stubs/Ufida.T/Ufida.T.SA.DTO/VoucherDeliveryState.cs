// Stand-in for Ufida.T.SA.DTO.VoucherDeliveryState, which no part holds: written from its callers.

namespace Ufida.T.SA.DTO
{
    public enum VoucherDeliveryState
    {
        UnDelivery
    }
}
