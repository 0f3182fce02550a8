// Stand-in for Ufida.T.SA.DTO.QueryPromotionParameterDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class QueryPromotionParameterDTO
    {
        public DateTime VoucherDate { get; set; }
        public dynamic Idcustomer { get; set; }
        public IList<Ufida.T.PR.DTO.QueryPromotionDetailParameterDTO> Details { get; set; }
    }
}
