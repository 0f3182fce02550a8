// Stand-in for the receivables module's detail service (IArapDetail), which no part holds: what a sale order's customer
// has paid within each instalment's dates, read from the receipts kept in the tables that the given SQL reads for them
// (ARAP_ReceivePayment, its lines ARAP_ReceivePayment_b and its details ARAP_Detail; a user gives them).
using System;
using System.Collections.Generic;

namespace Ufida.T.ARAP.Interface
{
    public class ArapDetailService : IArapDetail
    {
        /// <summary>Gives each plan the amounts received for its order from its begin date (where it has one) to its end:
        /// the pre-receipts taken with the order (receipts made from the order, of the pre-receipt business, their details),
        /// and the receipts' lines that settle the order's deliveries or invoices (lines drawn from the order's lines, or an
        /// invoice's from a delivery's line drawn from them).</summary>
        public void GetReceivePlanInfo(List<Ufida.T.ARAP.DTO.ReceivePlanInfo> plainList)
        {
            const string sql = @"with orderlines as (select id from SA_SaleOrder_b where idSaleOrderDTO = @order),
    deliverylines as (select id from SA_SaleDelivery_b where sourcevoucherdetailid in (select id from orderlines)),
    invoicelines as (select id from SA_SaleInvoice_b where sourcevoucherdetailid in (select id from orderlines)
        or sourcevoucherdetailid in (select id from deliverylines))
select
    (select sum(F2.origSettleAmount) from ARAP_ReceivePayment F1 join ARAP_Detail F2 on F1.id = F2.voucherID and F2.idvouchertype = 92
     where F1.idbusitype = 16 and F1.idvouchertype in (select id from SM_VoucherType where code = 'SA03') and F1.sourceVoucherId = @order
       and (cast(@begin as timestamp) is null or F1.voucherdate >= @begin) and F1.voucherdate <= @end) as prepay,
    (select sum(b.origCurrentAmount) from ARAP_ReceivePayment_b b join ARAP_ReceivePayment r on r.id = b.idArapReceivePaymentDTO
     where (cast(@begin as timestamp) is null or r.voucherdate >= @begin) and r.voucherdate <= @end
       and (b.idvouchertype in (select id from SM_VoucherType where code = 'SA04') and b.voucherDetailID in (select id from deliverylines)
         or b.idvouchertype in (select id from SM_VoucherType where code = 'SA05') and b.voucherDetailID in (select id from invoicelines))) as settle";
            foreach (Ufida.T.ARAP.DTO.ReceivePlanInfo plan in plainList)
            {
                System.Data.DataRow amounts = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(sql, new Dictionary<string, object>
                {
                    { "@order", Convert.ToInt64(plan.SaleOrderID) },
                    { "@begin", plan.BeginDate == null ? null : (object)Convert.ToDateTime(plan.BeginDate) },
                    { "@end", plan.EndDate },
                }).DataTable.Rows[0];
                plan.PrepayAmount = amounts["prepay"] == DBNull.Value ? 0m : Convert.ToDecimal(amounts["prepay"]);
                plan.SettleAmount = amounts["settle"] == DBNull.Value ? 0m : Convert.ToDecimal(amounts["settle"]);
            }
        }
    }
}
