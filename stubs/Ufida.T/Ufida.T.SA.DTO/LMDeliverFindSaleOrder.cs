// Stand-in for Ufida.T.SA.DTO.LMDeliverFindSaleOrder, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class LMDeliverFindSaleOrder
    {
        public bool FromRefresh { get; set; }

        public string GetFindCondition(object p0)
        {
            throw new NotImplementedException();
        }
    }
}
