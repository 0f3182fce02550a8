// Stand-in for Ufida.T.SA.DTO.SetPriceStrategyAndPromotionProcessor, which no part holds: written from its callers.
using System;

using Ufida.T.AA.DTO;

namespace Ufida.T.SA.DTO
{
    public class SetPriceStrategyAndPromotionProcessor
    {
        public void Execute(SaleQuotationDetailDTO _dtoDetailBase, SaleQuotationDetailDTO _dtoDetail)
        {
            throw new NotImplementedException();
        }
    }
}
