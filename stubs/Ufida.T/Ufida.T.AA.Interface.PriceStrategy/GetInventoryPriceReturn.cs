// Stand-in for Ufida.T.AA.Interface.PriceStrategy.GetInventoryPriceReturn, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.Interface.PriceStrategy
{
    public class GetInventoryPriceReturn
    {
        public List<ReturnPriceEntity> PriceList { get; set; }
    }
}
