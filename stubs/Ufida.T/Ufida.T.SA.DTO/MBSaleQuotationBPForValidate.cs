// Stand-in for Ufida.T.SA.DTO.MBSaleQuotationBPForValidate, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class MBSaleQuotationBPForValidate
    {
        public void Validate(Ufida.T.SA.DTO.SaleQuotationDTO _dtoSaleQuotation)
        {
            throw new NotImplementedException();
        }
    }
}
