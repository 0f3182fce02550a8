// Stand-in for Ufida.T.SA.DTO.SaleOrderValidate, which no part holds: gathers the refusals that checks add and raises the
// first; whether downstream vouchers executed an order is SaleOrderBP.IsExecuted's check, against their tables.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SaleOrderValidate
    {
        /// <summary>Gives each line of the orders its executed quantity: the sum of the quantities of the delivery lines made
        /// from it (SA_SaleDelivery_b).</summary>
        public void SetExcutedDetailTable(Dictionary<string, SaleOrderDTO> dtoList)
        {
            foreach (SaleOrderDTO order in dtoList.Values)
            {
                foreach (SaleOrderDetailDTO line in order.SaleOrderDetails)
                {
                    long id;
                    if (!long.TryParse(Convert.ToString(line.ID), out id))
                    {
                        continue;
                    }
                    object sum = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable("select coalesce(sum(quantity), 0) from SA_SaleDelivery_b where sourcevoucherdetailid = @id",
                        new Dictionary<string, object> { { "@id", id } }).DataTable.Rows[0][0];
                    line.ExecutedQuantity = Convert.ToDecimal(sum);
                }
            }
        }

        private readonly List<KeyValuePair<string, object[]>> errors = new List<KeyValuePair<string, object[]>>();

        /// <summary>Nothing to add: the downstream vouchers' tables are what SaleOrderBP.IsExecuted reads.</summary>
        public void IsExecuted(SaleOrderDTO saleOrderDTO)
        {
        }

        /// <summary>Raises the first refusal added, if any.</summary>
        public void Validate()
        {
            if (errors.Count > 0)
            {
                throw new Ufida.T.EAP.ErrorInfo.BusinessException(errors[0].Key, errors[0].Value == null || errors[0].Value.Length == 0 ? null : errors[0].Value[0]);
            }
        }

        public void AddErrMessage(string p0, object[] p1)
        {
            errors.Add(new KeyValuePair<string, object[]>(p0, p1));
        }
    }
}
