// Stand-in for Ufida.T.SA.DTO.SaleOrderTrackingParam, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleOrderTrackingParam
    {
        public string Code { get; set; }
        public dynamic IdmarketingOrgan { get; set; }
        public dynamic ID { get; set; }
        public dynamic DetailID { get; set; }
    }
}
