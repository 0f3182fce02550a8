// Stand-in for Ufida.T.SA.DTO.UpdatePriceStrategyTypeNameWithPromotionProcessor, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class UpdatePriceStrategyTypeNameWithPromotionProcessor
    {
        public void Execute(Ufida.T.SA.DTO.SaleQuotationDTO _dto)
        {
            throw new NotImplementedException();
        }
    }
}
