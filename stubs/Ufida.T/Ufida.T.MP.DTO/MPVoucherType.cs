// Stand-in for Ufida.T.MP.DTO.MPVoucherType, which no part holds: written from its callers.

namespace Ufida.T.MP.DTO
{
    public enum MPVoucherType
    {
        SaleOrderId,
        StockRequestId,
        ManufactureOrderId,
        IntendSaleOrderId
    }
}
