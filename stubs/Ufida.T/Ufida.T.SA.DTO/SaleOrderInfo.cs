// Stand-in for Ufida.T.SA.DTO.SaleOrderInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleOrderInfo
    {
        public static void SetInvoiceVoucherCode(string strSql, Ufida.T.SA.DTO.MB.MBStateContent content4, Ufida.T.SA.DTO.MB.MBStateContent content5)
        {
            throw new NotImplementedException();
        }

        public static void SetVoucherCode(string strSql, Ufida.T.SA.DTO.MB.MBStateContent content5)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Counts the order's lines that nothing has executed yet and those executed in full, by the executed
        /// quantity that <paramref name="quantity"/> reads (the second unit's for a line with two units).
        /// </summary>
        public static void GetOrderExternExecuteInfo(SaleOrderDTO saleOrderDTO, out int unDeliverySKU, out int deliverySKU, Func<SaleOrderDetailDTO, decimal?> quantity, Func<SaleOrderDetailDTO, decimal?> quantity2, string info)
        {
            CountExecuted(saleOrderDTO, out unDeliverySKU, out deliverySKU, quantity, quantity2);
        }

        private static void CountExecuted(SaleOrderDTO saleOrderDTO, out int notExecuted, out int executed, Func<SaleOrderDetailDTO, decimal?> quantity, Func<SaleOrderDetailDTO, decimal?> quantity2)
        {
            notExecuted = 0;
            executed = 0;
            foreach (SaleOrderDetailDTO detail in saleOrderDTO.SaleOrderDetails)
            {
                decimal done = Math.Abs(quantity(detail).GetValueOrDefault());
                if (done == 0)
                    notExecuted++;
                else if (done >= Math.Abs(detail.Quantity.GetValueOrDefault()))
                    executed++;
            }
        }

        /// <summary>Counts the order's lines that nothing has executed yet, and all its lines.</summary>
        public static void GetSaleOrderExecuteInfo(SaleOrderDTO saleOrderDTO, out int notExecuteCount, out int total, Func<SaleOrderDetailDTO, decimal?> quantity, Func<SaleOrderDetailDTO, decimal?> quantity2)
        {
            int executed;
            CountExecuted(saleOrderDTO, out notExecuteCount, out executed, quantity, quantity2);
            total = saleOrderDTO.SaleOrderDetails.Count;
        }
    }
}
