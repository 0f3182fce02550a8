// Stand-in for the line of an expected gross profit voucher's DTO, which no part holds: its inventory, quantity, discounted
// amount, cost and gross profit (written from its callers).

namespace Ufida.T.SA.DTO.FutureGrossProfitVoucher
{
    public class FutureGrossProfitVoucherDetailDTO
    {
        public Ufida.T.AA.DTO.InventoryDTO Inventory { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? DiscountAccount { get; set; }
        public decimal? CostAccount { get; set; }
        public decimal? Account { get; set; }
    }
}
