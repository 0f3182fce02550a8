/*
 * Forwards member validation for imported sale orders, deliveries and invoices to SCMCheckMember,
 * then copies every exception it returns into the caller's list. The interface method first stores
 * the DTO on the instance, because the voucher type id handed to the checker is worked out from
 * that stored DTO.
 */
using System;
using System.Collections.Generic;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.DTO;
using Ufida.T.SCM.Base;

namespace Ufida.T.SA.BP
{
    public class MemberCheck : IImportCheck
    {
        void IImportCheck.Check(Ufida.T.EAP.Domains.DTO dto, IList<Exception> errList)
        {
            // Must be set before CheckErr, since IdVoucherType and the checker both read it. One
            // instance used for two DTOs at the same time would mix them.
            this.DTO = dto;
            CheckErr(errList);
        }

        private string IdVoucherType
        {
            get
            {
                if (DTO is SaleOrderDTO)
                {
                    return VoucherType.SaleOrder.ID.ToString();
                }

                if (DTO is SaleDeliveryDTO)
                {
                    // Deliveries flagged IsBeforeSystemInuse are checked as opening deliveries and
                    // all others as ordinary deliveries. Unknown DTO types fall through to an
                    // empty id.
                    if (((SaleDeliveryDTO)DTO).IsBeforeSystemInuse)
                        return VoucherType.OrigSaleDelivery.ID.ToString();
                    else
                        return VoucherType.SaleDelivery.ID.ToString();
                }

                if (DTO is SaleInvoiceDTO)
                {
                    return VoucherType.SaleInvoice.ID.ToString();
                }
                return "";
            }
        }

        private Ufida.T.EAP.Domains.DTO DTO { get; set; }

        private void CheckErr(IList<Exception> errList)
        {
            SCMCheckMember check = new SCMCheckMember(DTO, IdVoucherType, "Member");
            var Exceptions = check.CheckMemberAll();
            foreach (var item in Exceptions)
            {
                errList.Add(item);
            }
        }
    }
}
