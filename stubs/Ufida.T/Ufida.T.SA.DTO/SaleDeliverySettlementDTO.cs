// Stand-in for Ufida.T.SA.DTO.SaleDeliverySettlementDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleDeliverySettlementDTO
    {
        public object IdsettleStyle { get; set; }
        public Ufida.T.AA.DTO.SettleStyleDTO SettleStyle { get; set; }
        public string IdbankAccount { get; set; }
        public dynamic BankAccount { get; set; }
        public dynamic Idproject { get; set; }
        public dynamic Project { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public dynamic Ts { get; set; }
        public dynamic ID { get; set; }
        public decimal? OrigAmount { get; set; }
        public decimal? Amount { get; set; }
        public dynamic ProjectAmount { get; set; }
        public dynamic OrigProjectAmount { get; set; }
        public dynamic IdsaleDeliveryDTO { get; set; }
    }
}
