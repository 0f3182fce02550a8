// Stand-in for Ufida.T.SA.DTO.CreditOccupancyDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class CreditOccupancyDTO
    {
        public object Idcustomer { get; set; }
        public object ID { get; set; }
        public object Idclerk { get; set; }
        public decimal? OrderUnOutAmount { get; set; }
        public decimal? OrderUnOutAmountForAudit { get; set; }
        public decimal? OutUnSettleAmount { get; set; }
        public decimal? OutUnSettleAmountForAudit { get; set; }
        public decimal? SaleSettleAmount { get; set; }
        public decimal? SaleSettleAmountForAudit { get; set; }
        public decimal? ReceiveUnCancelAmount { get; set; }
        public decimal? ReceiveUnCancelAmountForAudit { get; set; }
        public decimal? IncomeUnSettleAmount { get; set; }
        public decimal? IncomeUnSettleAmountForAudit { get; set; }
        public decimal? ExpenseSettleAmount { get; set; }
        public decimal? ExpenseSettleAmountForAudit { get; set; }
        public decimal? RetailOrderSettleAmount { get; set; }
        public decimal? RetailOrderSettleAmountForAudit { get; set; }
        public DateTime Updated { get; set; }
        public dynamic Customer { get; set; }
        public Ufida.T.AA.DTO.PersonDTO Clerk { get; set; }
    }
}
