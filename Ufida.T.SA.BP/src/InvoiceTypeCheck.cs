/*
 * Rejects imported sale delivery vouchers whose invoice type code is "02" while the option for
 * invoice-based accounting is on. Other DTO types, and deliveries when that option is off, add
 * nothing.
 */
using System;
using System.Collections.Generic;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.DTO;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.SCM.Base;

namespace Ufida.T.SA.BP
{
    public class InvoiceTypeCheck : IImportCheck
    {
        public void Check(Ufida.T.EAP.Domains.DTO dto, IList<Exception> errList)
        {
            if (dto is SaleDeliveryDTO && SCMOption.IsAccountBySaleInvoice())
            {
                SaleDeliveryDTO CurrentDTO = dto as SaleDeliveryDTO;
                // The null checks let a delivery with no invoice type pass without error.
                if (CurrentDTO != null && CurrentDTO.InvoiceType != null && CurrentDTO.InvoiceType.Code == "02")
                {
                    errList.Add(new Exception("发票立账，销货单、期初销货单票据类型不能为收据"));
                }
            }
        }
    }
}
