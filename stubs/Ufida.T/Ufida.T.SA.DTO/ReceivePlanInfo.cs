// Stand-in for Ufida.T.SA.DTO.ReceivePlanInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class ReceivePlanInfo
    {
        public dynamic PartnerID { get; set; }
        public string SaleOrderID { get; set; }
        public dynamic BeginDate { get; set; }
        public DateTime EndDate { get; set; }
        public decimal? PrepayAmount { get; set; }
        public decimal? SettleAmount { get; set; }
    }
}
