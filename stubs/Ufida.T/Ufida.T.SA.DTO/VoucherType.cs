// Stand-in for Ufida.T.SA.DTO.VoucherType, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class VoucherType
    {
        public static dynamic SaleOrder { get; set; }
        public static dynamic OrigSaleDelivery { get; set; }
        public static dynamic SaleDelivery { get; set; }
        public static dynamic OrigSaleOut { get; set; }
        public static Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO SaleOut { get; set; }
        public static dynamic SaleInvoice { get; set; }
        public static dynamic PackBox { get; set; }
        public static dynamic ManufactureOrder { get; set; }
        public static dynamic OutSourceOrder { get; set; }
        public static dynamic MrpVoucher { get; set; }
        public static dynamic TransVoucher { get; set; }
        public static dynamic Distribution { get; set; }
        public static dynamic PurchaseOrder { get; set; }
        public static dynamic PurchaseRequisition { get; set; }
        public static dynamic PraVoucher { get; set; }
        public static dynamic SaleQuotation { get; set; }

        public static object StockSalesReport { get; set; }

        public static Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO EnumItemById(object p0)
        {
            throw new NotImplementedException();
        }
    }
}
