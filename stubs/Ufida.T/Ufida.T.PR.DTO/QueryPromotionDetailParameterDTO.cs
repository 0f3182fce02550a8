// Stand-in for Ufida.T.PR.DTO.QueryPromotionDetailParameterDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.PR.DTO
{
    public class QueryPromotionDetailParameterDTO
    {
        public dynamic DetailKey { get; set; }
        public dynamic IdInventory { get; set; }
        public dynamic Idunit { get; set; }
        public dynamic Quantity { get; set; }
    }
}
