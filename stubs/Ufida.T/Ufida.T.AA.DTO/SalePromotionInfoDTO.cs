// Stand-in for Ufida.T.AA.DTO.SalePromotionInfoDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.DTO
{
    public class SalePromotionInfoDTO
    {
        public List<dynamic> PromotionSchemes { get; set; }
    }
}
