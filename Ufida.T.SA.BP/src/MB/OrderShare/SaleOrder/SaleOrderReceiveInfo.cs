/*
 * Builds the receipt status block for a sale order. FindInfo delegates to SaleOrderSettleInfo,
 * which returns null when the inherited template lacks ReceiveInfo, when the voucher state id is
 * "181", or when the current user lacks the TaxAmount field right for SA03. It sets the state from
 * the earnest money. When IsGetFollowState was set to true, it also adds the order amount, the
 * earnest money, an unreceived amount and the codes of receivable records tied to the order's
 * lines. The unreceived amount is derived from delivered or invoiced lines, undelivered remainders
 * and receipt details. PreResolveBussinessSql rewrites each query to delivery or invoice tables
 * according to SCMOption.IsAccountBySaleDelivery.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ufida.T.SA.DTO;
using Ufida.T.SA.DTO.MB;
using Ufida.T.EAP.Dal;
using System.Data;
using Ufida.T.SCM.Base;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.MB.Interface;
using Ufida.T.MB.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.SA.Interface;
using Ufida.T.SA.DTO.MB;

namespace Ufida.T.SA.BP.MB.OrderShare.SaleOrder
{
    public class SaleOrderReceiveInfo : SaleOrderContex, IOrderShareVoucherInfo
    {
        /// <summary>
        /// Defaults to false; callers must assign IsGetFollowState before FindInfo to receive the
        /// amount and code lines.
        /// </summary>
        private bool getFollowState = false;

        /// <summary>
        /// 是否获取跟踪状态
        /// </summary>
        public bool IsGetFollowState
        {
            set
            {
                this.getFollowState = value;
            }
        }

        public Ufida.T.SA.DTO.MB.MBState FindInfo(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO)
        {
            return SaleOrderSettleInfo(saleOrderDTO);
        }

        private Ufida.T.SA.DTO.MB.MBState SaleOrderSettleInfo(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO)
        {
            if (!this.templateInfo.Contains("ReceiveInfo"))
                return null;

            // The null check comes first so an order without a voucher state moves on to the later
            // checks instead of failing on Id.
            if (saleOrderDTO.VoucherState!=null&&saleOrderDTO.VoucherState.Id == "181")
            {
                return null;
            }

            UserInfo userInfo = BusinessContext.Current.UserInfo;
            // A user lacking this right gets null for the whole block, not only for its amount
            // lines.
            if (!(ServiceFactory.getService() as ITxBusCommon).IsHaveFieldAuth(userInfo.UserID, "SA03", "TaxAmount"))
            {
                return null;
            }

            Ufida.T.SA.DTO.MB.MBState result = new Ufida.T.SA.DTO.MB.MBState();
            result.StateTitle = ShowTitle;

            // Math.Abs makes a negative earnest money count as received too; only zero or null
            // gives 未收订金 (earnest money not received).
            if (Math.Abs(saleOrderDTO.OrigEarnestMoney.GetValueOrDefault()) > 0)
            {
                result.StateValue = "已收订金";
            }
            else
            {
                result.StateValue = "未收订金";
            }

            if (!this.getFollowState) return result;


            Ufida.T.SA.DTO.MB.MBStateContent content1 = new Ufida.T.SA.DTO.MB.MBStateContent();
            content1.Title = "订单金额";
            content1.Value = Ufida.T.SCM.Base.SCMFormat.FormatAmount(saleOrderDTO.OrigTaxAmount).ToString();
            result.StateContent.Add(content1);

            Ufida.T.SA.DTO.MB.MBStateContent content2 = new Ufida.T.SA.DTO.MB.MBStateContent();
            content2.Title = "随单收取订金金额";
            content2.Value = Ufida.T.SCM.Base.SCMFormat.FormatAmount(saleOrderDTO.OrigEarnestMoney).ToString();
            result.StateContent.Add(content2);

            // Yields one row per source order detail, summing settled amount, tax-inclusive amount
            // and quantity over its lines; PreResolveBussinessSql then swaps delivery tables and
            // columns for invoice ones when accounting is not by delivery.
            string strSql = @"select sum(b.origSettleAmount) as SettleAmount,sum(b.origTaxAmount) as DeliveryAmount,a.sourceVoucherDetailId as id,sum(a.quantity) as DeliveryQuantity from SA_SaleDeliverySourceRelation a
            left join SA_SaleDelivery_b b ON a.idSaleDeliveryDetailDTO = b.id
            left join SA_SaleDelivery c ON b.idSaleDeliveryDTO = c.ID
            where a.idsourcevouchertype = 43
            and a.sourceVoucherId = " + saleOrderDTO.ID.ToString() + " group by a.sourceVoucherDetailId";
            this.PreResolveBussinessSql(ref strSql);

            DBSession dbSession = DBSessionFactory.getDBSession();
            System.Data.DataTable dtable = dbSession.findDataTable(strSql);
            decimal totalSettleAmount = 0;
            decimal totalDeliveryAmount = 0;
            Dictionary<string, decimal> deliverys = new Dictionary<string, decimal>();

            // Both totals run over all rows and skip null sums. A row whose DeliveryQuantity is
            // null adds no dictionary entry, so its detail is later treated as not delivered at
            // all.
            foreach (DataRow dr in dtable.Rows)
            {
                if (dr["SettleAmount"] != DBNull.Value)
                {
                    totalSettleAmount += Convert.ToDecimal(dr["SettleAmount"].ToString());
                }
                if (dr["DeliveryAmount"] != DBNull.Value)
                {
                    totalDeliveryAmount += Convert.ToDecimal(dr["DeliveryAmount"].ToString());
                }
                if (!deliverys.ContainsKey(dr["id"].ToString()))
                {
                    decimal delCount = 0;
                    if (dr["DeliveryQuantity"] != DBNull.Value)
                    {
                        delCount += Convert.ToDecimal(dr["DeliveryQuantity"].ToString());
                        deliverys.Add(dr["id"].ToString(), delCount);
                    }
                }
                else
                {
                    // Grouping by detail id normally yields one row per id, so this branch adds to
                    // an existing entry only when the same id repeats.
                    decimal delCount = 0;
                    if (dr["DeliveryQuantity"] != DBNull.Value)
                    {
                        delCount += Convert.ToDecimal(dr["DeliveryQuantity"].ToString());
                        deliverys[dr["id"].ToString()] += delCount;
                    }
                }
            }

            decimal otherTaxAmount = 0;
            // Adds the value not yet delivered: 10 ordered at tax price 5 with 6 delivered adds 5
            // × 4 = 20. A detail delivered in full or beyond adds nothing, and one with no entry
            // adds its whole OrigTaxAmount.
            foreach (SaleOrderDetailDTO item in saleOrderDTO.SaleOrderDetails)
            {
                if (deliverys.ContainsKey(item.ID.ToString()))
                {
                    if (item.Quantity > deliverys[item.ID.ToString()])
                    {
                        otherTaxAmount = otherTaxAmount + item.OrigTaxPrice.GetValueOrDefault() * (item.Quantity.GetValueOrDefault() - deliverys[item.ID.ToString()]);
                    }
                }
                else
                {
                    otherTaxAmount = otherTaxAmount + item.OrigTaxAmount.GetValueOrDefault();
                }
            }


            #region  订单相关联已应收的金额
            Ufida.T.SA.DTO.MB.MBStateContent content4 = new Ufida.T.SA.DTO.MB.MBStateContent();
            content4.Title = "未收金额";
            // Sums settled minus original amount over ARAP detail rows of receive-payment vouchers
            // sourced from this order that match the fixed type filters. A SQL SUM over no rows is
            // NULL, which arrives as DBNull and leaves the deduction at zero.
            string strNoCancelOrigAmount = @"select sum(F2.origSettleAmount-F2.OrigAmount)  as noCancelOrigAmount,sum(F2.settleAmount-F2.amount) as noCancelAmount
                              from ARAP_ReceivePayment F1,ARAP_Detail F2 
                              where 
                              F1.Id=F2.voucherID  and f2.idvouchertype='92'  and f1.idbusitype=16
                              and F1.idvouchertype = 43
                                and F1.sourceVoucherId = " + saleOrderDTO.ID.ToString();
            object noCancelOrigAmount = dbSession.findValue(strNoCancelOrigAmount);
            decimal strNoCancelAmount = 0;
            if (noCancelOrigAmount != DBNull.Value)
            {
                strNoCancelAmount = Convert.ToDecimal(noCancelOrigAmount);
            }
            // Unreceived equals delivered amount minus settled amount, plus undelivered remainder,
            // minus the sum above, e.g. 30 − 10 + 20 − 5 = 35.
            content4.Value = Ufida.T.SCM.Base.SCMFormat.FormatAmount(totalDeliveryAmount - totalSettleAmount + otherTaxAmount - strNoCancelAmount).ToString();
            result.StateContent.Add(content4);
            #endregion
            // The inner union takes, per voucherDetailID, the lowest code and state from four
            // record kinds. These are receive-payment lines, second details of strike-balance
            // vouchers, first details limited by the business-type and partner condition, and
            // automatic cancel details of the ARAP47 business type. The outer query keeps those
            // whose detail belongs to a line sourced from this order and names the state through
            // eap_ENumItem.
            string sourceSalesDelityeryIDsSQL = @"
                                select 
                                
						xxx.Code as Code,(select name from eap_ENumItem where id=min(xxx.voucherstate)) as VoucherName
                                
                                from (
		                                select  
										min(arap.code) as Code,min(arap.voucherstate) as voucherstate,
										 arap_b.voucherDetailID
		                                from ARAP_ReceivePayment_b arap_b
		                                left join ARAP_ReceivePayment arap on arap_b.idArapReceivePaymentDTO=arap.id
		                                where arap_b.idvouchertype={DeliverVoucherType}  

		                                group by arap_b.voucherDetailID
		                                union all
		                                select 
                                       
										min(arap.code) as Code,min(arap.voucherstate) as voucherstate,									
						                         arsb_b.voucherDetailID
		                                from ARAP_StrikeBalance_SecondDetail arsb_b
		                                left join ARAP_StrikeBalance arap on arsb_b.idArapStrikeBalanceDTO=arap.id
		                                where arsb_b.idvouchertype={DeliverVoucherType}  

		                                group by arsb_b.voucherDetailID
		                                union all
		                                --应收冲应收 
		                                select 
                                         
										min(arap.code) as Code,min(arap.voucherstate) as voucherstate,
		                                firstdetail.voucherDetailID
		                                from arap_strikebalance_firstdetail firstdetail
		                                left join ARAP_StrikeBalance arap
		                                on	firstdetail.idArapStrikeBalanceDTO=arap.id
		                                where firstdetail.idvouchertype={DeliverVoucherType}  
			                                and  (arap.idbusitype <>  N'12' or (arap.idbusitype =  N'12' and arap.idfirstpartner =arap.idsecondpartner ))
									    
		                                group by firstdetail.voucherDetailID
                                        union all
                                           --往来核销单
                                        select 
                                            
										min(arap.code) as Code,min(arap.voucherstate) as voucherstate,
					                    firstdetail.voucherDetailID
                                        from [ARAP_Cancel_SecondDetail] firstdetail
                                        left join [ARAP_Cancel] arap
					                    on	firstdetail.idArapCancelDTO=arap.id
					                    where arap.idbusitype = ( select id from AA_BusiType where code =  N'ARAP47') 
                                            and arap.isauto=1
                                            and firstdetail.idvouchertype={DeliverVoucherType}
									      
					                    group by firstdetail.voucherDetailID
                                ) xxx,SA_SaleDeliverySourceRelation as SaleDeliveryRation
                                where SaleDeliveryRation.idSaleDeliveryDetailDTO = xxx.voucherDetailID  and SaleDeliveryRation.idsourcevouchertype = N'43'
								and SaleDeliveryRation.sourceVoucherId={VoucherID}
                                group by xxx.Code
 ";
            // {VoucherID} and {DeliverVoucherType} are literal placeholders filled by plain string
            // replacement.
            sourceSalesDelityeryIDsSQL = sourceSalesDelityeryIDsSQL.Replace("{VoucherID}", saleOrderDTO.ID.ToString());
            // Table rewriting runs before the type placeholder is filled; the two touch different
            // substrings, so their order does not change the result.
            this.PreResolveBussinessSql(ref sourceSalesDelityeryIDsSQL);

            // The type value placed into every ARAP detail filter follows the same
            // delivery-or-invoice option that PreResolveBussinessSql uses.
            if (SCMOption.IsAccountBySaleDelivery())
            {
                sourceSalesDelityeryIDsSQL = sourceSalesDelityeryIDsSQL.Replace("{DeliverVoucherType}", "104");
            }
            else
            {
                sourceSalesDelityeryIDsSQL = sourceSalesDelityeryIDsSQL.Replace("{DeliverVoucherType}", "20");
            }

            Ufida.T.SA.DTO.MB.MBStateContent content5 = new Ufida.T.SA.DTO.MB.MBStateContent();
            content5.Title = "收款单号";
            SaleOrderInfo.SetVoucherCode(sourceSalesDelityeryIDsSQL, content5);
            result.StateContent.Add(content5);


            return result;
        }

        /// <summary>
        /// Concatenates Code(VoucherName) for each row with no separator, so rows (R1, A) and (R2,
        /// B) give R1(A)R2(B); an empty table gives an empty string.
        /// </summary>
        private void SetVoucherCode(string strSql,Ufida.T.SA.DTO.MB.MBStateContent content5)
        {
            DataTable dt = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findDataTable(strSql);
            StringBuilder code = new StringBuilder();
            foreach (DataRow dr in dt.Rows)
            {
                code.Append(dr["Code"].ToString());
                code.Append("(");
                code.Append(dr["VoucherName"].ToString());
                code.Append(")");
            }
            content5.Value = code.ToString();
        }

        /// <summary>
        /// Uses plain substring replacement. In invoice mode, SA_SaleDeliverySourceRelation becomes
        /// SA_SaleInvoiceSourceRelation and idSaleDeliveryDetailDTO becomes idSaleInvoiceDetailDTO.
        /// In delivery mode, invoice names map to delivery names, leaving the delivery-based
        /// queries here unchanged.
        /// </summary>
        private  void PreResolveBussinessSql(ref string strSql)
        {
            // 确定是发票还是发货单的数据
            if (SCMOption.IsAccountBySaleDelivery())
            {
                strSql = strSql.Replace("SA_SaleInvoice", "SA_SaleDelivery");
                strSql = strSql.Replace("SA_SaleInvoice_b", "SA_SaleDelivery_b");
                strSql = strSql.Replace("SaleInvoiceDTO", "SaleDeliveryDTO");
                strSql = strSql.Replace("SaleInvoiceDetails", "SaleDeliveryDetails");
            }
            else
            {
                strSql = strSql.Replace("SA_SaleDelivery", "SA_SaleInvoice");
                strSql = strSql.Replace("SA_SaleDelivery_b", "SA_SaleInvoice_b");
                strSql = strSql.Replace("SaleDeliveryDTO", "SaleInvoiceDTO");
                strSql = strSql.Replace("SaleDeliveryDetails", "SaleInvoiceDetails");
                strSql = strSql.Replace("idSaleDeliveryDetailDTO", "idSaleInvoiceDetailDTO");
                strSql = strSql.Replace("idSaleDeliveryDTO", "idSaleInvoiceDTO");
            }
        }
    
    }
    /// <summary>
    /// Holds the two quantities read from a purchase order line, keyed by sale order detail ID in
    /// SaleOrderPurchaseInfo, where a null column is stored as zero.
    /// </summary>
    public class ExecuteQuantity
    {
        public decimal? Quanlitity;
        public decimal? Quanlitity2;
    }
}
