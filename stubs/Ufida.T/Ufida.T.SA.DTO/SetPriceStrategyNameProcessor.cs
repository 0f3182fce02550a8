// Stand-in for Ufida.T.SA.DTO.SetPriceStrategyNameProcessor, which no part holds: written from its callers.
using System;

using Ufida.T.AA.DTO;

namespace Ufida.T.SA.DTO
{
    public class SetPriceStrategyNameProcessor
    {
        public void Execute(SaleQuotationDetailDTO _detailBase)
        {
            throw new NotImplementedException();
        }
    }
}
