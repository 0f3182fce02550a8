// Stand-in for Ufida.T.SA.DTO.SCMCheckSendPerson, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SCMCheckSendPerson
    {
        public SCMCheckSendPerson()
        {
        }

        public SCMCheckSendPerson(Ufida.T.SA.DTO.SaleInvoiceDTO currentDTO, Ufida.T.SA.DTO.SaleInvoiceDTO currentDTO2, Ufida.T.EAP.SystemObject.VoucherInfo origVoucherInfo)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<System.Exception> CheckPersonAll()
        {
            throw new NotImplementedException();
        }

        public SCMCheckSendPerson(SaleDeliveryDTO currentDTO, SaleDeliveryDTO currentDTO2, Ufida.T.EAP.SystemObject.VoucherInfo origVoucherInfo)
        {
            throw new NotImplementedException();
        }
    }
}
