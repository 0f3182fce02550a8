// Stand-in for Ufida.T.BAP.Web.ImportExport.VoucherType, which no part holds: written from its callers.

namespace Ufida.T.BAP.Web.ImportExport
{
    public enum VoucherType
    {
        TC,
        SaleDelivery,
        SaleOrder,
        SaleOut,
        Distribution,
        SaleQuotation,
        EnumItemById,
        SaleInvoice,
        OrigSaleDelivery,
        PurchaseOrder,
        PurchaseRequisition,
        PraVoucher,
        OutSourceOrder,
        ManufactureOrder,
        StockSalesReport,
        Archive,
        Emp,
        VoucherType_Field,
        BOM,
        BOMList,
        BizVoucher,
        Voucher,
        ArchiveEnum
    }
}
