// Stand-in for Ufida.T.SA.BE.FutureGrossProfitVoucher.FutureGrossProfitVoucherDetail, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.BE.FutureGrossProfitVoucher
{
    public class FutureGrossProfitVoucherDetail
    {
        public dynamic Inventory { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? DiscountAccount { get; set; }
        public decimal? CostAccount { get; set; }
        public decimal? Account { get; set; }
    }
}
