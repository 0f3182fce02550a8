// Stand-in for Ufida.T.MP.DTO.Sku, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class Sku
    {
        public List<Ufida.T.MP.BP.OpeationSku> OperationSkus { get; set; }
        public dynamic Aq { get; set; }
        public dynamic AvailableQuantity { get; set; }
        public decimal? LiveAvailableQuantity { get; set; }
        public dynamic ID { get; set; }
        public int LeavingAq { get; set; }
    }
}
