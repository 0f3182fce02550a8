/*
 * Supplies the generic user-defined-item import with a sale-invoice lookup by code and a
 * sale-invoice update, both delegated to one SaleInvoiceBP held by each importer.
 */
using Ufida.T.SA.DAO;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.SqlDom;
using Ufida.T.SA.DTO;
using Ufida.T.SA.BE;
using Ufida.T.SCM.Base;
using Ufida.T.SA.DTO.Utils;

namespace Ufida.T.SA.BP
{
    public class SaleInvoiceUserDefImport : SaleUserDefImportBase
    {
        private SaleInvoiceBP saleInvoiceBp = new SaleInvoiceBP();

        protected override void UpdateForImportUserDef(SADTO saleDTO)
        {
            saleInvoiceBp.UpdateForImportUserDef(saleDTO as SaleInvoiceDTO);
        }

        protected override SADTO FindByCode(string code)
        {
            // Returns the invoice found, or null when no invoice matches the code.
            var saleInvoice = saleInvoiceBp.FindByCode(code);
            if (saleInvoice != null)
            {
                return saleInvoice;
            }
            return null;
        }
    }
}
