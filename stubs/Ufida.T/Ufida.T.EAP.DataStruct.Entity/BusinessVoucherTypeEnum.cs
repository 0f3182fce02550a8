// Stand-in for Ufida.T.EAP.DataStruct.Entity.BusinessVoucherTypeEnum, which no part holds: the business voucher types
// of the sales and stock modules, by the names their callers use, each its voucher type's code.
using System;

namespace Ufida.T.EAP.DataStruct.Entity
{
    public class BusinessVoucherTypeEnum
    {
        /// <summary>The sales module's voucher types.</summary>
        public class SAVoucherTypes
        {
            public string SaleQuotation { get; } = "SA01";
            public string SaleOrder { get; } = "SA03";
            public string SaleDelivery { get; } = "SA04";
        }

        /// <summary>The stock module's voucher types that the sales vouchers name.</summary>
        public class STVoucherTypes
        {
            public string SaleDispatchVoucher { get; } = "ST1021";
            public string PeriodStartSaleDispatchVoucher { get; } = "PeriodStartSaleDispatchVoucher";
        }

        public static dynamic SA { get; set; } = new SAVoucherTypes();
        public static dynamic ST { get; set; } = new STVoucherTypes();
    }
}
