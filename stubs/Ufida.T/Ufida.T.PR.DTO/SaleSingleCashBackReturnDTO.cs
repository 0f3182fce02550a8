// Stand-in for Ufida.T.PR.DTO.SaleSingleCashBackReturnDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.PR.DTO
{
    public class SaleSingleCashBackReturnDTO
    {
        public dynamic ID { get; set; }
        public dynamic CashBackWay { get; set; }
        public decimal? DiscountValue { get; set; }
        public dynamic BasePrice { get; set; }
        public IList<QueryPromotionDetailParameterDTO> QueryParameterList { get; set; }
    }
}
