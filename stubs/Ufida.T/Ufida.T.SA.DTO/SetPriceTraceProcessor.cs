// Stand-in for Ufida.T.SA.DTO.SetPriceTraceProcessor, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SetPriceTraceProcessor
    {
        public SetPriceTraceProcessor()
        {
        }

        public SetPriceTraceProcessor(string p0)
        {
            throw new NotImplementedException();
        }

        public void SetPriceTrace(Ufida.T.SA.DTO.SaleQuotationDTO _dtoSaleQuotation, List<SaDetailDTO> priceTrack, string p2)
        {
            throw new NotImplementedException();
        }
    }
}
