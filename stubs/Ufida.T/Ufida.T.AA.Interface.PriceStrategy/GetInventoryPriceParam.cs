// Stand-in for Ufida.T.AA.Interface.PriceStrategy.GetInventoryPriceParam, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.Interface.PriceStrategy
{
    public class GetInventoryPriceParam
    {
        public List<Ufida.T.SA.DTO.PriceParamEntity> InventoryList { get; set; }
        public string IdCurrency { get; set; }
        public string DepartmentID { get; set; }
        public string VoucherID { get; set; }
        public string VoucherDate { get; set; }
        public string BizCode { get; set; }
        public string CustomerID { get; set; }
        public decimal? ExchangeRate { get; set; }
        public dynamic IsTransferPrice { get; set; }
        public string InvoiceTypeID { get; set; }
    }
}
