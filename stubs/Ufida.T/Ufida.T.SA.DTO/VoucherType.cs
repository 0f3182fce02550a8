// Stand-in for Ufida.T.SA.DTO.VoucherType, which no part holds: the voucher types by name (written from its callers); the sales ones with their codes
// and the IDs that 006's checks give them (43, 104, 20); the others by their codes.
using System;

namespace Ufida.T.SA.DTO
{
    public class VoucherType
    {
        public static dynamic SaleOrder { get; set; } = Type("SA03", "SaleOrder", 43);
        public static dynamic OrigSaleDelivery { get; set; }
        public static dynamic SaleDelivery { get; set; } = Type("SA04", "SaleDelivery", 104);
        public static dynamic OrigSaleOut { get; set; }
        public static Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO SaleOut { get; set; } = Type("ST1021", "SaleOut");
        public static dynamic SaleInvoice { get; set; } = Type("SA05", "SaleInvoice", 20);
        public static dynamic PackBox { get; set; } = Type("PackBox", "PackBox");
        public static dynamic ManufactureOrder { get; set; } = Type("MP05", "ManufactureOrder");
        public static dynamic OutSourceOrder { get; set; } = Type("OM05", "OutSourceOrder");
        public static dynamic MrpVoucher { get; set; } = Type("MRP05", "MrpVoucher");
        public static dynamic TransVoucher { get; set; } = Type("TransVoucher", "TransVoucher");
        public static dynamic Distribution { get; set; } = Type("Distribution", "Distribution");
        public static dynamic PurchaseOrder { get; set; } = Type("PU02", "PurchaseOrder");
        public static dynamic PurchaseRequisition { get; set; } = Type("PU01", "PurchaseRequisition");
        public static dynamic PraVoucher { get; set; } = Type("PraVoucher", "PraVoucher");
        public static dynamic SaleQuotation { get; set; } = Type("SA01", "SaleQuotation");

        public static object StockSalesReport { get; set; }

        /// <summary>A voucher type, its ID the one given, else its code (a type of another module whose code the files don't
        /// give is coded by its name); read as a DTO too.</summary>
        private static Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO Type(string code, string name, object id = null)
        {
            var type = new Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO { ID = id ?? code, Code = code, Name = name };
            Ufida.T.EAP.Domains.DTO dto = type;
            dto.ID = id ?? code;
            dto.Code = code;
            dto.Name = name;
            return type;
        }

        public static Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO EnumItemById(object p0)
        {
            throw new NotImplementedException();
        }

        public static Ufida.T.EAP.Domains.DTO MaterialDispatch { get; set; } = Type("MaterialDispatch", "MaterialDispatch");
        public static Ufida.T.EAP.Domains.DTO ProductReceive { get; set; } = Type("ST1002", "ProductReceive");
        public static Ufida.T.EAP.Domains.DTO OtherReceive { get; set; } = Type("OtherReceive", "OtherReceive");
        public static Ufida.T.EAP.Domains.DTO OtherDispatchVoucher { get; set; } = Type("OtherDispatchVoucher", "OtherDispatchVoucher");
        public static Ufida.T.EAP.Domains.DTO ArapReceive { get; set; } = Type("ArapReceive", "ArapReceive");
        public static Ufida.T.EAP.Domains.DTO IncomeVoucher { get; set; } = Type("IncomeVoucher", "IncomeVoucher");
        public static Ufida.T.EAP.Domains.DTO ExpenseVoucher { get; set; } = Type("ExpenseVoucher", "ExpenseVoucher");
        public static Ufida.T.EAP.Domains.DTO ArapPreReciveToRecive { get; set; } = Type("ArapPreReciveToRecive", "ArapPreReciveToRecive");
        public static Ufida.T.EAP.Domains.DTO ArapReciveToPayment { get; set; } = Type("ArapReciveToPayment", "ArapReciveToPayment");
        public static Ufida.T.EAP.Domains.DTO PurchaseArrival { get; set; } = Type("PU03", "PurchaseArrival");
        public static Ufida.T.EAP.Domains.DTO PurchaseInvoice { get; set; } = Type("PurchaseInvoice", "PurchaseInvoice");
        public static Ufida.T.EAP.Domains.DTO PurchaseReceive { get; set; } = Type("ST1001", "PurchaseReceive");
        public static Ufida.T.EAP.Domains.DTO ArapPayment { get; set; } = Type("ArapPayment", "ArapPayment");
        public static Ufida.T.EAP.Domains.DTO ArapPrePaymentToPayment { get; set; } = Type("ArapPrePaymentToPayment", "ArapPrePaymentToPayment");
        public static dynamic DelegateDispatchVoucher { get; set; } = Type("DelegateDispatchVoucher", "DelegateDispatchVoucher");
        public static dynamic DelegateReceiveVoucher { get; set; } = Type("DelegateReceiveVoucher", "DelegateReceiveVoucher");
        public static dynamic ArapReciveToRecive { get; set; } = Type("ArapReciveToRecive", "ArapReciveToRecive");
        public static dynamic ArapPaymentToPayment { get; set; } = Type("ArapPaymentToPayment", "ArapPaymentToPayment");
    }
}
