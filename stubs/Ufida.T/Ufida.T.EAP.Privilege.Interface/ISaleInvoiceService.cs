// Stand-in for Ufida.T.EAP.Privilege.Interface.ISaleInvoiceService, which no part holds: the sale invoice service
// (written from its callers), which 006's SaleInvoiceBP implements.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface ISaleInvoiceService
    {
        Ufida.T.EAP.Data.UFTable[] FindHistoryPrice(string p0, bool isWithTax);

        void Create(Ufida.T.SA.DTO.SaleInvoiceDTO saleInvoiceDTO);

        void Audit(Ufida.T.SA.DTO.SaleInvoiceDTO saleInvoiceDTO);

        void Unaudit(Ufida.T.SA.DTO.SaleInvoiceDTO saleInvoiceDTO);

        void Delete(Ufida.T.SA.DTO.SaleInvoiceDTO saleInvoiceDTO);

        Ufida.T.SA.DTO.SaleInvoiceDTO FindByCode(string saleInvoiceCode);

        Ufida.T.SA.DTO.SaleInvoiceDTO FindById(object id);
    }
}
