// Stand-in for Ufida.T.SA.DTO.QuantityControlParam, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class QuantityControlParam
    {
        public bool IsBackGrand { get; set; }
        public SaleOrderDTO NewDTO { get; set; }
        public bool CurrentStockRecorded { get; set; }
        public bool? CurrentVoucherNeedAudit { get; set; }
        public dynamic VoucherTypeCode { get; set; }
        public bool ControlExisting { get; set; }
        public SaleOrderDTO OldDTO { get; set; }

        public void SetDynamicFieldValue(string p0, bool p1)
        {
            throw new NotImplementedException();
        }
    }
}
