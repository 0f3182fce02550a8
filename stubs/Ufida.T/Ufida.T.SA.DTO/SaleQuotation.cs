// Stand-in for Ufida.T.SA.DTO.SaleQuotation, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleQuotation
    {
        public void SyncReferenceProperties(bool p0, Ufida.T.SA.DTO.SaleQuotationDTO saleQuotationDTO, Ufida.T.SA.DTO.SaleQuotationDTO p2)
        {
            throw new NotImplementedException();
        }
    }
}
