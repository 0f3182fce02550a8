// Stand-in for Ufida.T.SA.DTO.ValidateClerkProcessor, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class ValidateClerkProcessor
    {
        public void Execute(Ufida.T.SA.DTO.SaleQuotationDTO transfDTO, Ufida.T.SA.DTO.SaleQuotationDTO _dtoSaleQuotation)
        {
            throw new NotImplementedException();
        }
    }
}
