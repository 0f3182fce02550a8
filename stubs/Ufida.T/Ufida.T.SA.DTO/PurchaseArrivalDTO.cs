// Stand-in for Ufida.T.SA.DTO.PurchaseArrivalDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class PurchaseArrivalDTO : Ufida.T.EAP.Domains.DTO
    {
        public dynamic Project { get; set; }
        public List<dynamic> Details { get; set; }
        public dynamic IdmarketingOrgan { get; set; }
        public dynamic MarketingOrgan { get; set; }
        public dynamic Warehouse { get; set; }
        public dynamic Idwarehouse { get; set; }
        public dynamic Idproject { get; set; }
        public dynamic Memo { get; set; }
        public dynamic Code { get; set; }

        public object GetFieldValue(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
