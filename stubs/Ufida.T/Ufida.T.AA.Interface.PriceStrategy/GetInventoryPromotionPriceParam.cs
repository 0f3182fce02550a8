// Stand-in for Ufida.T.AA.Interface.PriceStrategy.GetInventoryPromotionPriceParam, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.Interface.PriceStrategy
{
    public class GetInventoryPromotionPriceParam
    {
        public string DepartmentID { get; set; }
        public string VoucherDate { get; set; }
        public string VoucherID { get; set; }
        public string BizCode { get; set; }
        public string CustomerID { get; set; }
        public string InvoiceTypeID { get; set; }
        public List<PricePromotionCashParamEntity> InventoryList { get; set; }
    }
}
