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
            private static readonly System.Reflection.PropertyInfo[] Amounts = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(typeof(CreditOccupancyDTO).GetProperties(), p => p.PropertyType == typeof(decimal?)));

        /// <summary>Each amount of the two added (a missing amount counts as nought); the ids are the left one's.</summary>
        public static CreditOccupancyDTO operator +(CreditOccupancyDTO a, CreditOccupancyDTO b)
        {
            return Combine(a, b, 1);
        }

        /// <summary>Each amount of the right taken from the left's; the ids are the left one's.</summary>
        public static CreditOccupancyDTO operator -(CreditOccupancyDTO a, CreditOccupancyDTO b)
        {
            return Combine(a, b, -1);
        }

        /// <summary>Each amount negated.</summary>
        public static CreditOccupancyDTO operator -(CreditOccupancyDTO a)
        {
            return Combine(new CreditOccupancyDTO { Idcustomer = a?.Idcustomer, Idclerk = a?.Idclerk, ID = a?.ID }, a, -1);
        }

        private static CreditOccupancyDTO Combine(CreditOccupancyDTO a, CreditOccupancyDTO b, int sign)
        {
            CreditOccupancyDTO result = new CreditOccupancyDTO();
            if (a != null)
            {
                result.ID = a.ID;
                result.Idcustomer = a.Idcustomer;
                result.Idclerk = a.Idclerk;
                result.Customer = a.Customer;
                result.Clerk = a.Clerk;
                result.Updated = a.Updated;
            }
            foreach (System.Reflection.PropertyInfo amount in Amounts)
            {
                decimal left = a == null ? 0 : ((decimal?)amount.GetValue(a, null)).GetValueOrDefault();
                decimal right = b == null ? 0 : ((decimal?)amount.GetValue(b, null)).GetValueOrDefault();
                amount.SetValue(result, left + sign * right, null);
            }
            return result;
        }
    }
}
