// Stand-in for Ufida.T.OM.DTO.OutSourceOrderDetailDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.OM.DTO
{
    public class OutSourceOrderDetailDTO : Ufida.T.EAP.Domains.DTO
    {
        public dynamic ID { get; set; }
        public dynamic SourceCondition { get; set; }
        public string SourceVoucherCode { get; set; }
        public string SaleOrderCode { get; set; }
        public dynamic Inventory { get; set; }
        public dynamic OutSourceOrder { get; set; }
        public dynamic IdOutSourceOrderDTO { get; set; }
        public dynamic Quantity { get; set; }
        public dynamic TotalReportQuantity { get; set; }
        public dynamic ProcessSubUnitQuantity { get; set; }
        public dynamic ProcessSubUnitTotalReportQuantity { get; set; }

        public void RemoveDynamicFieldValue(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
