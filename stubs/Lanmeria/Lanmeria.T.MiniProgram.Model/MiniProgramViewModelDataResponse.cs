// Stand-in for Lanmeria.T.MiniProgram.Model.MiniProgramViewModelDataResponse, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Lanmeria.T.MiniProgram.Model
{
    public class MiniProgramViewModelDataResponse
    {
        public string VoucherTypeName { get; set; }
        public dynamic VoucherDate { get; set; }
        public string VoucherStateName { get; set; }
        public dynamic VoucherAuditedDate { get; set; }
        public dynamic VoucherAuditState { get; set; }
        public string VoucherSaleOutState { get; set; }
        public string VoucherSaleInvoiceState { get; set; }
        public string TotalQuantity { get; set; }
        public string TotalSaleOutQuantity { get; set; }
        public string NotSaleOutQuantity { get; set; }
        public string SaleInvoiceVoucherCode { get; set; }
        public string SaleInvoiceVoucherNo { get; set; }
        public dynamic VoucherCode { get; set; }
        public string Amount { get; set; }
        public string TaxAmount { get; set; }
        public dynamic LogisticsCode { get; set; }
        public dynamic TransDocNo { get; set; }
        public dynamic DiscountAmount { get; set; }
        public dynamic LogisticsNetworkName { get; set; }
        public dynamic TransVehicleInfo { get; set; }
        public dynamic TransDriverPhone { get; set; }
        public dynamic CustomerMemo { get; set; }
        public List<MiniProgramViewModelDetailResponse> MiniProgramViewModelDetailResponses { get; set; }
        public List<dynamic> DynamicPropertyKeys { get; set; }
        public dynamic DynamicPropertyValues { get; set; }
    }
}
