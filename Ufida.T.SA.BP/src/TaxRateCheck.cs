/*
 * Rejects imported detail lines of sale orders, deliveries and invoices whose tax rate is above 1,
 * adding error SA04076 with the row number for each such line. CheckDetailRate takes any detail
 * collection and uses each line's runtime type to read its TaxRate and Code.
 */
using System;
using System.Collections.Generic;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.DTO;

namespace Ufida.T.SA.BP
{
    public class TaxRateCheck : IImportCheck
    {
        void IImportCheck.Check(Ufida.T.EAP.Domains.DTO dto, IList<Exception> errList)
        {
            if (dto is SaleOrderDTO)
                CheckDetailRate((dto as SaleOrderDTO).SaleOrderDetails, errList);
            if (dto is SaleDeliveryDTO)
                CheckDetailRate((dto as SaleDeliveryDTO).SaleDeliveryDetails, errList);
            if (dto is SaleInvoiceDTO)
                CheckDetailRate((dto as SaleInvoiceDTO).SaleInvoiceDetails, errList);
        }

        private void CheckDetailRate(System.Collections.IEnumerable details, IList<Exception> errList)
        {
            foreach (var DetailDTO in details)
            {
                if (DetailDTO is SaleOrderDetailDTO)
                {
                    AddError((DetailDTO as SaleOrderDetailDTO).TaxRate, errList, (DetailDTO as SaleOrderDetailDTO).Code);
                }
                if (DetailDTO is SaleDeliveryDetailDTO)
                {
                    AddError((DetailDTO as SaleDeliveryDetailDTO).TaxRate, errList, (DetailDTO as SaleDeliveryDetailDTO).Code);
                }
                if (DetailDTO is SaleInvoiceDetailDTO)
                {
                    AddError((DetailDTO as SaleInvoiceDetailDTO).TaxRate, errList, (DetailDTO as SaleInvoiceDetailDTO).Code);
                }
            }
        }

        private void AddError(decimal? taxRate, IList<Exception> errList, string code)
        {
            // A null rate compares as false and passes. A rate of 0.13 passes, while 13 fails.
            if (taxRate > 1)
            {
                // Code must parse as an integer. For example, a line with Code "0004" is reported
                // as row 5, and each offending line adds its own error.
                errList.Add(new Ufida.T.EAP.ErrorInfo.BusinessException("SA04076", (Convert.ToInt32(code) + 1).ToString()));
            }
        }
    }
}
