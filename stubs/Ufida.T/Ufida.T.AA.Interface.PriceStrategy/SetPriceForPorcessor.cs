// Stand-in for Ufida.T.AA.Interface.PriceStrategy.SetPriceForPorcessor, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface.PriceStrategy
{
    public class SetPriceForPorcessor
    {
        public void Execute(Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO priceTraceDTODTO, ReturnPriceEntity newDTO, string invoiceTypeID)
        {
            throw new NotImplementedException();
        }
    }
}
