// Stand-in for Ufida.T.SA.DTO.ScmPricePub, which no part holds: written from its callers.
using System;

using Ufida.T.AA.DTO;

namespace Ufida.T.SA.DTO
{
    public class ScmPricePub
    {
        public void GetRefPriceCollection(Ufida.T.SA.DTO.SaleQuotationDTO _dtoSaleQuotation, string fields)
        {
            throw new NotImplementedException();
        }

        public void SingleInvGrossProfit_DiscountAnount_BaseQuantity_LatestCost(SaleQuotationDetailDTO _dtoDetail)
        {
            throw new NotImplementedException();
        }
    }
}
