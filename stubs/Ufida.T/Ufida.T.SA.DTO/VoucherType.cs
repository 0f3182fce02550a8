// Stand-in for Ufida.T.SA.DTO.VoucherType, which no part holds: the voucher types by name (written from its callers); the sales ones with their codes
// and the IDs that 006's checks give them (43, 104, 20).
using System;

namespace Ufida.T.SA.DTO
{
    public class VoucherType
    {
        public static dynamic SaleOrder { get; set; } = new Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO { ID = 43, Code = "SA03", Name = "SaleOrder" };
        public static dynamic OrigSaleDelivery { get; set; }
        public static dynamic SaleDelivery { get; set; } = new Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO { ID = 104, Code = "SA04", Name = "SaleDelivery" };
        public static dynamic OrigSaleOut { get; set; }
        public static Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO SaleOut { get; set; }
        public static dynamic SaleInvoice { get; set; } = new Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO { ID = 20, Code = "SA05", Name = "SaleInvoice" };
        public static dynamic PackBox { get; set; }
        public static dynamic ManufactureOrder { get; set; }
        public static dynamic OutSourceOrder { get; set; }
        public static dynamic MrpVoucher { get; set; }
        public static dynamic TransVoucher { get; set; }
        public static dynamic Distribution { get; set; }
        public static dynamic PurchaseOrder { get; set; } = new Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO { Code = "PU02", Name = "PurchaseOrder" };
        public static dynamic PurchaseRequisition { get; set; } = new Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO { Code = "PU01", Name = "PurchaseRequisition" };
        public static dynamic PraVoucher { get; set; }
        public static dynamic SaleQuotation { get; set; } = new Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO { Code = "SA01", Name = "SaleQuotation" };

        public static object StockSalesReport { get; set; }

        public static Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO EnumItemById(object p0)
        {
            throw new NotImplementedException();
        }

        public static Ufida.T.EAP.Domains.DTO MaterialDispatch { get; set; }
        public static Ufida.T.EAP.Domains.DTO ProductReceive { get; set; }
        public static Ufida.T.EAP.Domains.DTO OtherReceive { get; set; }
        public static Ufida.T.EAP.Domains.DTO OtherDispatchVoucher { get; set; }
        public static Ufida.T.EAP.Domains.DTO ArapReceive { get; set; }
        public static Ufida.T.EAP.Domains.DTO IncomeVoucher { get; set; }
        public static Ufida.T.EAP.Domains.DTO ExpenseVoucher { get; set; }
        public static Ufida.T.EAP.Domains.DTO ArapPreReciveToRecive { get; set; }
        public static Ufida.T.EAP.Domains.DTO ArapReciveToPayment { get; set; }
        public static Ufida.T.EAP.Domains.DTO PurchaseArrival { get; set; }
        public static Ufida.T.EAP.Domains.DTO PurchaseInvoice { get; set; }
        public static Ufida.T.EAP.Domains.DTO PurchaseReceive { get; set; }
        public static Ufida.T.EAP.Domains.DTO ArapPayment { get; set; }
        public static Ufida.T.EAP.Domains.DTO ArapPrePaymentToPayment { get; set; }
        public static dynamic DelegateDispatchVoucher { get; set; }
        public static dynamic DelegateReceiveVoucher { get; set; }
        public static dynamic ArapReciveToRecive { get; set; }
        public static dynamic ArapPaymentToPayment { get; set; }
    }
}
