// Stand-in for Ufida.T.SA.DTO.SaleOrderInstallmentPlanDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleOrderInstallmentPlanDTO
    {
        public DateTime ReceivingMaturity { get; set; }
        public decimal? ReceiveAmount { get; set; }
        public decimal? PrePayAmount { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public string PlanCode { get; set; }
        public object IdsaleOrderDTO { get; set; }
        public decimal? ReceiveBalance { get; set; }
        public decimal? ReceivePlanAmount { get; set; }
        public decimal? TotalPlanReceiveAmount { get; set; }
        public decimal? OrigReceivePlanAmount { get; set; }
        public dynamic ID { get; set; }
        public decimal? ReceiveRate { get; set; }
        public dynamic BeginDate { get; set; }
    }
}
