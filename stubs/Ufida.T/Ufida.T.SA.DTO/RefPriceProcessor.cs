// Stand-in for Ufida.T.SA.DTO.RefPriceProcessor, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class RefPriceProcessor
    {
        public RefPriceProcessor()
        {
        }

        public RefPriceProcessor(Ufida.T.SA.DTO.SaleQuotationDTO _dtoSaleQuotation)
        {
            throw new NotImplementedException();
        }

        public void Execute()
        {
            throw new NotImplementedException();
        }
    }
}
