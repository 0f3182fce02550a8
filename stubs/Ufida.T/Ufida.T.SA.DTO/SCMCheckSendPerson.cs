// Stand-in for Ufida.T.SA.DTO.SCMCheckSendPerson, which no part holds: the check of a sales voucher's send person
// (SendPerson), written from 006's delivery and invoice checks.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SCMCheckSendPerson
    {
        private readonly Ufida.T.EAP.Domains.DTO dto;

        public SCMCheckSendPerson()
        {
        }

        public SCMCheckSendPerson(Ufida.T.SA.DTO.SaleInvoiceDTO currentDTO, Ufida.T.SA.DTO.SaleInvoiceDTO currentDTO2, Ufida.T.EAP.SystemObject.VoucherInfo origVoucherInfo)
        {
            dto = currentDTO;
        }

        /// <summary>Refuses a send person whose code no person has (a voucher may have none), and a disabled one.</summary>
        public IEnumerable<System.Exception> CheckPersonAll()
        {
            var refusals = new List<Exception>();
            foreach (Exception refusal in new Exception[] { SCMCheckPub.Empty(dto, "SendPerson", false), SCMCheckPub.Disabled(dto, "SendPerson") })
            {
                if (refusal != null)
                {
                    refusals.Add(refusal);
                }
            }
            return refusals;
        }

        public SCMCheckSendPerson(SaleDeliveryDTO currentDTO, SaleDeliveryDTO currentDTO2, Ufida.T.EAP.SystemObject.VoucherInfo origVoucherInfo)
        {
            dto = currentDTO;
        }
    }
}
