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

        public static void GetOrderExternExecuteInfo(SaleOrderDTO saleOrderDTO, out int unDeliverySKU, out int deliverySKU, object p3, object p4, string p5)
        {
            throw new NotImplementedException();
        }

        public static void GetSaleOrderExecuteInfo(SaleOrderDTO saleOrderDTO, out int notExecuteCount, out int total, object p3, object p4)
        {
            throw new NotImplementedException();
        }
    }
}
