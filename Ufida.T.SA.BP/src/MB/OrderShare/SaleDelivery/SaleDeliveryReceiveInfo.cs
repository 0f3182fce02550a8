/*
 * Builds the collection status block for a sale delivery voucher when the template includes
 * "ReceiveInfo". SaleDeliverySettleInfo returns null for voucher state 181, for counteract
 * deliveries, or when the current user lacks field permission on "TaxAmount" under "SA04".
 * Otherwise it shows the tax-inclusive amount and sums settled amounts, from delivery lines or
 * from invoice lines depending on SCMOption.IsAccountBySaleDelivery(). From that sum it derives
 * the status and the outstanding amount. If IsGetFollowState is true, a union query over
 * receivable detail, receive payment and strike balance records lists their codes through
 * SaleOrderInfo.SetVoucherCode.
 */
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SA.DTO;
using Ufida.T.SA.DTO.MB;
using Ufida.T.SCM.Base;
using Ufida.T.MB.Interface;
using System;
using System.Data;
using System.Linq;
using System.Text;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.Aop;
namespace Ufida.T.SA.BP.MB.OrderShare.SaleDelivery
{
    /// <summary>
    /// 销货单收款信息
    /// </summary>
    public class SaleDeliveryReceiveInfo : SaleDeliveryContex, IDeliveryVoucherInfo
    {
        /// <summary>
        /// Written only through IsGetFollowState and false unless set, so the follow-up voucher
        /// query is skipped by default.
        /// </summary>
        private bool getFollowState;
        /// <summary>
        /// 是否获取后续单信息
        /// </summary>
        public bool IsGetFollowState { set { getFollowState = value; } }

        /// <summary>
        /// 收款信息
        /// </summary>
        /// <param name="saleDeliveryDTO"></param>
        /// <returns></returns>
        public MBState FindInfo(SaleDeliveryDTO saleDeliveryDTO)
        {
            // The template check runs before any permission check or database access, so a
            // template without this section costs nothing.
            if (!templateInfo.Contains("ReceiveInfo"))
                return null;
            return SaleDeliverySettleInfo(saleDeliveryDTO);
        }


        /// <summary>
        /// 销货单收款信息
        /// </summary>
        /// <param name="saleDeliveryDTO"></param>
        /// <returns></returns>
        private MBState SaleDeliverySettleInfo(SaleDeliveryDTO saleDeliveryDTO)
        {
            if (saleDeliveryDTO.VoucherState != null && saleDeliveryDTO.VoucherState.Id == "181")
                return null;
            //选单了零售退货销货单的不可见
            if (saleDeliveryDTO.IsCounteractDelivery)
                return null;

            // The user comes from the current business context. Without the field permission below
            // the whole block is dropped, not just the amounts.
            UserInfo user = Ufida.T.BAP.Base.BusinessContext.Current.UserInfo;

            var  auth = ServiceFactory.getService<ITxBusCommon>();
            if (!auth.IsHaveFieldAuth(user.UserID, "SA04", "TaxAmount"))
                return null;

            MBState mbshouKuan = new MBState();
            mbshouKuan.StateTitle = ShowTitle;

            MBStateContent content = new MBStateContent();
            content.Title = "销货金额";
            content.Value = SCMFormat.FormatAmount(saleDeliveryDTO.OrigTaxAmount).ToString();
            mbshouKuan.StateContent.Add(content);

            #region 已收款审计金额

            // Default query: the sum of origSettleAmount over this delivery's lines, counted only
            // when the delivery's voucherState is 189.
            string strSql = @"select sum(b.origSettleAmount) as SettleAmount from  SA_SaleDelivery_b b 
            left join SA_SaleDelivery c ON b.idSaleDeliveryDTO = c.ID
            where c.voucherState = 189 
            and c.ID = " + saleDeliveryDTO.ID + "";
            // When not accounting by delivery, the sum is taken over invoice lines whose source
            // detail belongs to this delivery with source type 104, in invoices with voucherState
            // 189.
            if (!SCMOption.IsAccountBySaleDelivery())//如果是先发货后开票，那么取发票数量来关联应收单
            {
                strSql = @"select sum(b.origSettleAmount) as SettleAmount from  SA_SaleInvoice_b b 
                left join SA_SaleInvoice c ON b.idSaleInvoiceDTO = c.ID
                where c.voucherState = 189 
                and b.sourceVoucherDetailId  in (select id from SA_SaleDelivery_b where  idSaleDeliveryDTO=" +saleDeliveryDTO.ID + " and b.idsourcevouchertype=104)";
            }
            // A SUM over no rows comes back as NULL. The DBNull check then leaves the settled
            // amount at 0.
            object count = DBSessionFactory.getDBSession().findValue(strSql);
            decimal origSettleAmount = 0;
            if (count != DBNull.Value)
            {
                origSettleAmount = Convert.ToDecimal(count);
            }
            // The three checks run in sequence and a later match overwrites an earlier one. With
            // amount 100: settled 40 gives partly settled, 100 gives settled, 0 gives unsettled.
            // Amount 0 with settled 0 gives settled through the equality check. A settled amount
            // larger in magnitude than the amount, but not equal, matches none of the checks, and
            // StateValue is not assigned.
            if (Math.Abs(Convert.ToDecimal(saleDeliveryDTO.OrigTaxAmount)) > Math.Abs(origSettleAmount) && Math.Abs(origSettleAmount) > 0)
            {
                mbshouKuan.StateValue = "部分结款";
            }
            if (saleDeliveryDTO.OrigTaxAmount == origSettleAmount)
            {
                mbshouKuan.StateValue = "已结清";
            }
            if (origSettleAmount == 0 && saleDeliveryDTO.OrigTaxAmount != 0)
            {
                mbshouKuan.StateValue = "未结款";
            }
            MBStateContent mbscontent = new MBStateContent();
            mbscontent.Title = "已收款核销金额";
            mbscontent.Value = SCMFormat.FormatAmount(origSettleAmount).ToString();
            mbshouKuan.StateContent.Add(mbscontent);

            MBStateContent mbscontent1 = new MBStateContent();
            mbscontent1.Title = "待收款核销金额";
            // Outstanding is amount minus settled, so 100 and 40 give 60. It goes negative when
            // settled exceeds the amount.
            mbscontent1.Value = SCMFormat.FormatAmount(saleDeliveryDTO.OrigTaxAmount - origSettleAmount).ToString();
            mbshouKuan.StateContent.Add(mbscontent1);

            #endregion


            #region 后续单
            if (getFollowState)
            {
                strSql = @"

select  [ArapDetailDTO].businessCode AS Code,Case [ArapDetailDTO].auditFlag when 0 then '未审' else '已生效' end as VoucherName
 from [ARAP_Detail] [ArapDetailDTO] 
  LEFT OUTER JOIN [SM_VoucherType] [ArapVoucherType] on [ArapDetailDTO].idarapvouchertype=[ArapVoucherType].id
 LEFT OUTER JOIN [AA_BusiType] [BusiType] on [ArapDetailDTO].idbusitype=[BusiType].id
 where [ArapDetailDTO].voucherID in( {SaleDeliveryID} ) and [ArapDetailDTO].idvouchertype= {voucherType} and cast(ArapDetailDTO.id as varchar(40)) in ( select zzdid from ( select Min (cast(id as varchar(40))) as zzdid,IdbusiType,businessCode, sum(OrigSettleAmount) as OrigSettleAmount, sum(SettleAmount) as SettleAmount from ARAP_Detail where Flag<>5 and bussinessFlag<> N'0' and voucherID in( {SaleDeliveryID}) and idvouchertype= {voucherType} group by VoucherDate,IdbusiType,businessCode having sum(origsettleamount)<>0 ) Zzd ) 
union

select  [ArapReceivePaymentDTO].code as Code,(select Name from eap_EnumItem where id = [ArapReceivePaymentDTO].voucherstate) as VoucherName
 from [ARAP_ReceivePayment] [ArapReceivePaymentDTO] 
  LEFT OUTER JOIN [AA_BusiType] [BusiType] on [ArapReceivePaymentDTO].idbusitype=[BusiType].id
 where [ArapReceivePaymentDTO].SourceVoucherID in ({SaleDeliveryID}) and [ArapReceivePaymentDTO].idvouchertype= {voucherType} and ArapReceivePaymentDTO.isAuto=1 

 union

select  [ArapStrikeBalanceDTO].code as Code,(select Name from eap_EnumItem where id = [ArapStrikeBalanceDTO].voucherstate) as VoucherName
 from [ARAP_StrikeBalance] [ArapStrikeBalanceDTO] 
  LEFT OUTER JOIN [AA_BusiType] [BusiType] on [ArapStrikeBalanceDTO].idbusitype=[BusiType].id
 where [ArapStrikeBalanceDTO].SourceVoucherID in ({SaleDeliveryID}) and [ArapStrikeBalanceDTO].idsourcevouchertype= {voucherType} and ArapStrikeBalanceDTO.auditor IS Not NULL and ArapStrikeBalanceDTO.auditorid IS Not NULL and ArapStrikeBalanceDTO.isAuto=1 and ArapStrikeBalanceDTO.OrigCurrentTotalAmount=0
";
                // Accounting by delivery: the placeholders become this delivery's ID and 104.
                // Otherwise they become a subquery of invoice IDs sourced from this delivery, and
                // 20.
                if (SCMOption.IsAccountBySaleDelivery())
                {
                    strSql = strSql.Replace("{SaleDeliveryID}", saleDeliveryDTO.ID.ToString());
                    strSql = strSql.Replace("{voucherType}", "104");
                }
                else
                {
                    strSql = strSql.Replace("{SaleDeliveryID}", "select voucherID from SA_SaleInvoiceSourceRelation where sourceVoucherId=" + saleDeliveryDTO.ID + " and idsourcevouchertype=104 ");
                    strSql = strSql.Replace("{voucherType}", "20");
                }
                strSql = strSql.Replace("{SaleDeliveryID}", saleDeliveryDTO.ID.ToString());

                MBStateContent content5 = new MBStateContent();
                content5.Title = "收款单号";
                // SaleOrderInfo.SetVoucherCode, not this class's private method, fills content5
                // from the query rows.
                SaleOrderInfo.SetVoucherCode(strSql, content5);
                mbshouKuan.StateContent.Add(content5);

            }
            #endregion

            return mbshouKuan;
        }

        
        /// <summary>
        /// 设置单据编号和状态
        /// </summary>
        /// <param name="strSql"></param>
        /// <param name="content5"></param>
        private void SetVoucherCode(string strSql, MBStateContent content5)
        {
            // Each row is appended as Code(VoucherName) with no separator, so two rows give
            // "A1(x)A2(y)". An empty table gives an empty string.
            DataTable dt = DBSessionFactory.getDBSession().findDataTable(strSql);
            StringBuilder sb = new StringBuilder();
            foreach (DataRow dr in dt.Rows)
            {
                sb.Append(dr["Code"].ToString());
                sb.Append("(");
                sb.Append(dr["VoucherName"].ToString());
                sb.Append(")");
            }
            content5.Value = sb.ToString();
        }

        /// <summary>
        /// 先替换掉SQL
        /// </summary>
        /// <param name="strSql"></param>
        private void PreResolveBussinessSql(ref string strSql)
        {
            // Rewrites table and property names toward delivery or invoice tables, following the
            // accounting option. Shorter names are replaced first and also match their longer
            // forms: "SA_SaleInvoice" turns "SA_SaleInvoice_b" into "SA_SaleDelivery_b", and
            // "SaleDeliveryDTO" turns "idSaleDeliveryDTO" into "idSaleInvoiceDTO" before the later
            // lines run.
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
}
