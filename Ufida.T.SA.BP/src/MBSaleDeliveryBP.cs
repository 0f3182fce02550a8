/*
 * Serves the mobile client's sales screens. It computes a customer's sales, debt, advance and
 * credit figures, pages open delivery vouchers and renders them as an HTML statement, and converts
 * SA03, SA01 or delivery vouchers into new vouchers. It also loads, deletes, scans and
 * recalculates vouchers. The constructor reads the accounting option and the user's field rights
 * once, and every figure method depends on that state. Debt SQL is written against delivery tables
 * and passes through PreResolveBussinessSql, which points it at invoice tables when revenue is
 * booked by invoice. Conversion, loading and scanning attach warehouse, unit, free item and batch
 * lists to each line before DataTemplate.GetData builds the payload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Logging;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.Privilege.Interface;

using Ufida.T.BAP.Base;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Ufida.T.SCM.Base;
using Ufida.T.MB.Interface;
using Ufida.T.MB.DTO;
using Ufida.T.MB.BP;
using Ufida.T.SA.BE;
using Ufida.T.SM.MessageCenter.Interface;
using Ufida.T.SM.MessageCenter.DTO;
using Ufida.T.SM.PeriodSetting.DTO;
using Ufida.T.SM.PeriodSetting.Interface;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.BAP.BusinessApplication.SM.AlterMetaData;
using Ufida.T.ARAP.Interface;
using Ufida.T.SCM.DTO;
using System.Reflection;
using System.Data;
using System.IO;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Resource;
using Ufida.T.EAP.VoucherDesign.Interface;
using Ufida.T.ST.Interface;
using Ufida.T.ST.DTO;
using Ufida.T.EAP.VoucherExt.Interface;
using System.Web;
using Ufida.T.SA.BE.Authorization;
using Ufida.T.EAP.Dal.SqlUtil;
using Ufida.T.AA.DTO;
using Ufida.T.AA.DTO.Enum;
using Ufida.T.AA.DTO.FI;
using Ufida.T.AA.DTO.PriceStrategy;
using Ufida.T.AA.Interface;
using Ufida.T.SM.VoucherSetting.Interface;
using Ufida.T.ST.BP;
using Ufida.T.SA.DTO.Condition;
using Ufida.T.CS.Interface;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.UA.SA;
using Lanmeria.TP.EAP.Cloud.Interface;
using Newtonsoft.Json;
using Ufida.T.AA.Interface.MB;
using Ufida.T.SCM.DTO.Condition;
using Lanmeria.T.MiniProgram.Model;
using Ufida.T.SM.Interface;
using Ufida.T.SA.DTO.MiniAppCommon.MiniAppFindByIdData;
using System.Text.RegularExpressions;
using Ufida.T.EAP.Util;
using Ufida.T.CM.Interface;
using Ufida.T.UA.Interface;
using Ufida.T.UA.SA.InvoiceProcess;

namespace Ufida.T.SA.BP
{
    using DTO = Ufida.T.EAP.Domains.DTO;
    /// <summary>
    /// MBSaleDeliveryBP 的摘要说明
    /// </summary>
    public class MBSaleDeliveryBP
    {
        #region 辅助手机移动客户端服务BP

        /// <summary>
        /// 用于获取移动端销售欠款业务数据，方便构建界面的业务过程类
        /// </summary>
        ITxBusCommon com = ServiceFactory.getService() as ITxBusCommon;
        //是否发货核算
        private bool isDeliveryAccount = false;
        //上下文信息
        private UserInfo ctx;
        //账单模板缓存
        private static WeakReference wr;
        //是否具有信用额度权限
        private bool isHaveCredit;
        //是否具有税额权限
        private bool isHaveTaxAmount;
        //无权限时的显示值
        private static string MBNull = "0.00";
        /// <summary>
        /// 构造函数
        /// </summary>
        public MBSaleDeliveryBP()
        {
            // An SA option value of "0" means revenue is recognised on delivery notes. This flag
            // then chooses the delivery or invoice tables in every query and the voucher type
            // whose tax-amount right applies.
            if (MetaDataProcessor.GetProperty("SA", "SAAccount") == "0")
            {
                isDeliveryAccount = true;
            }
            //获取上下文信息
            ctx = BusinessContext.Current.UserInfo;
            // The tax-amount right is checked on SA04 when accounting by delivery, and on SA05
            // otherwise.
            if (isDeliveryAccount)
            {
                isHaveTaxAmount = com.IsHaveFieldAuth(ctx.UserID, "SA04", "taxAmount");
            }
            else
            {
                isHaveTaxAmount = com.IsHaveFieldAuth(ctx.UserID, "SA05", "taxAmount");
            }
            // 是否具有信用额度权限 
            if (com.IsHaveFieldAuth(ctx.UserID, "AA1003", "PartnerDTO.ARBalance"))
            {
                 // isHaveCredit stays false unless the user holds the AA1003 field right on
                 // PartnerDTO.ARBalance. GetPreReceive and GetSaleCreditLine read only this flag,
                 // so the advance balance and credit line can be hidden while sales and debt
                 // figures are shown, or the other way round.
                 isHaveCredit = true;
            }
        }
        /// <summary>
        /// 获取顶层页面销售欠款业务数据(根据客户ID)
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <returns></returns>
        public MBCustomerDebtDTO GetCustomerDebtByID(int CustomerID)
        {
            ServiceFactory.getService();
            // Each figure is a "0.00"-formatted string, or MBNull when the user lacks the needed
            // right.
            MBCustomerDebtDTO mbCD = new MBCustomerDebtDTO
            {
                ArrearsTotalAmount = GetSaleDebt(CustomerID),
                SaleTotalAmount = GetSaleAmount(CustomerID),
                AdvanceTotalAmount = GetPreReceive(CustomerID),
                CreditQuota = GetSaleCreditLine(CustomerID)
            };
            // Currency reports the account's native currency. BaseCurrency, set below, reports the
            // single currency of the customer's open vouchers, or an empty Name and Sign when
            // there are none or several, so the two objects can differ for the same customer.
            CurrencyDTO br = SCMAA.GetNative();
            MBCurrency mbC = new MBCurrency()
            {
                Name = (br.Name == "人民币") ? "元" : br.Name,
                Sign = br.CurrencySign
            };
            // BaseCurrency uses the overload without a date filter, so it considers every open
            // voucher dated up to today for this customer and clerk.
            mbCD.BaseCurrency = GetOrigCurrency(CustomerID);
            mbCD.Currency = mbC;
            return mbCD;
        }

        /// <summary>
        /// The overload with no extra filter is used for the top-level summary. It applies only the
        /// fixed status, customer, clerk and up-to-today conditions.
        /// </summary>
        private MBCurrency GetOrigCurrency(int CustomerId)
        {
            return GetOrigCurrency(CustomerId, null);
        }

        /// <summary>
        /// whereSql is appended verbatim after the fixed conditions, so it must start with " and ".
        /// GetDateSql output already does. A null or empty whereSql adds nothing, and an empty
        /// result from GetDateSql for the All range therefore leaves only the fixed conditions.
        /// </summary>
        private MBCurrency GetOrigCurrency(int CustomerId, string whereSql)
        {
            MBCurrency mcc = new MBCurrency() {
                 Name="",
                 Sign=""
            };
            // The filter covers only vouchers dated up to the end of today that are in the enum
            // state coded '01' and the settle state coded 'NoSettle'. The enum ids are looked up
            // by code, so no fixed id is compiled in.
            string whereTxt = " and SaleDeliveryDTO.voucherDate <= " + TPDateTime.ToSQL(DateTime.Now, TPDateTime.ToSQLStyle.ShortDateEnd)
                + " and SaleDeliveryDTO.voucherState=(select id from eap_EnumItem where idEnum = (select id from eap_enum where name='VoucherState' ) and code='01') "
                + " and SaleDeliveryDTO.isCancel=(select id from eap_EnumItem where idEnum = (select id from eap_enum where name='VoucherSettleState') and code='NoSettle')"
                + " and SaleDeliveryDTO.idcustomer=" + CustomerId;
            // A non-admin with no linked person gets an empty currency, not an error. An admin
            // sees every clerk's vouchers.
            if (!ctx.IsAccountAdmin)
            {
                if (ctx.PersonId != null && !string.IsNullOrEmpty(ctx.PersonId.ToString()))
                {
                    whereTxt = whereTxt + " and SaleDeliveryDTO.idclerk=" + ctx.PersonId?.ToString();
                }
                else
                {
                    return mcc;
                }
            }
            if (!string.IsNullOrEmpty(whereSql))
            {
                whereTxt += whereSql;
            }
            // "where 1=1" lets every condition in whereTxt start with " and ". The table and alias
            // are delivery names, and PreResolveBussinessSql swaps them for the invoice names when
            // revenue is booked by invoice.
            string sql = "select distinct idcurrency from SA_SaleDelivery SaleDeliveryDTO where 1=1 ";
            sql += whereTxt;
            PreResolveBussinessSql(ref sql);
            // The result holds one row per distinct currency id among the matching vouchers. The
            // row count decides whether a single currency can be reported.
            DataTable tmpDt = DBSessionFactory.getDBSession().findDataTable(sql);
            // A name and sign are reported only when all matching vouchers share one currency. If
            // there are none, or more than one, the empty Name/Sign object is returned.
            if (tmpDt.Rows.Count > 1 || tmpDt.Rows.Count == 0)
            {
                return mcc;
            }
            // Control reaches here only with exactly one row. Its idcurrency is parsed as an int
            // and resolved through the currency service to get the display name and sign.
            int idcurrency = Convert.ToInt32(tmpDt.Rows[0]["idcurrency"].ToString());

            ICurrencyService currencyService =  (ServiceFactory.getService()) as ICurrencyService;
            CurrencyDTO cdto = currencyService.FindById(idcurrency);
            mcc.Name = cdto.Name;
            // The native currency name is shown as "元". This matches the top-level figure built in
            // GetCustomerDebtByID.
            if (mcc.Name == "人民币")
            {
                mcc.Name = "元";
            }
            mcc.Sign = cdto.CurrencySign;
            return mcc;
        }

        /// <summary>
        /// 获取销售欠款总额
        /// </summary>
        /// <param name="CustomerId"></param>
        /// <returns></returns>
        private string GetSaleDebt(int CustomerId)
        {
            string sql = "";
            string whereTxt = " and SaleDeliveryDTO.voucherState=(select id from eap_EnumItem where idEnum = (select id from eap_enum where name='VoucherState' ) and code='01') "
                + " and SaleDeliveryDTO.isCancel=(select id from eap_EnumItem where idEnum = (select id from eap_enum where name='VoucherSettleState') and code='NoSettle')"
                + " and SaleDeliveryDTO.idcustomer=" + CustomerId;
            // The clerk restriction must be applied before the tax-right check. A non-admin
            // without a person gets "0.00", while a user without tax rights gets MBNull.
            if (!ctx.IsAccountAdmin)
            {
                if (ctx.PersonId != null && !string.IsNullOrEmpty(ctx.PersonId.ToString()))
                {
                    whereTxt = whereTxt + " and SaleDeliveryDTO.idclerk=" + ctx.PersonId?.ToString();
                }
                else
                {
                    return 0.ToString("0.00");
                }
            }
            //增加账表权限限制：应收账-应收账明细表-查看税额权限
            if (!isHaveTaxAmount)
            {
                return MBSaleDeliveryBP.MBNull;
            }
            // sql1 selects the ids of the matching vouchers, and it becomes an IN subquery. This
            // lets the line-level sum below cover only the lines of vouchers that passed the
            // header conditions.
            string sql1 = "select id from SA_SaleDelivery SaleDeliveryDTO where 1=1 ";
            sql1 += whereTxt;

            // The sum is outstanding tax amount minus settled amount across all lines of the
            // matching vouchers. With no matching lines, SUM returns NULL, and GetValueFromDB
            // turns that into "0.00".
            sql = @"select sum(isnull(SaleDeliveryDetails.origTaxAmount,0)-isnull(SaleDeliveryDetails.origSettleAmount,0)) as RorigAmount
    from SA_SaleDelivery_b SaleDeliveryDetails where idSaleDeliveryDTO in ({0})";
            // Format puts sql1 into the {0} placeholder. Both parts still use delivery aliases at
            // this point, so PreResolveBussinessSql must run after the merge to rewrite the whole
            // statement in one pass.
            sql = string.Format(sql, sql1);
            PreResolveBussinessSql(ref sql);
            return GetValueFromDB(sql);
        }

        /// <summary>
        /// 获取累计销售总额
        /// </summary>
        /// <param name="CustomerId"></param>
        /// <returns></returns>
        private string GetSaleAmount(int CustomerId)
        {
            string sql = "";
            // Unlike GetSaleDebt, this filter has no settle-state condition. Settled and unsettled
            // vouchers both count towards the cumulative sales total, while the status and
            // customer conditions still apply.
            string whereTxt = " and SaleDeliveryDTO.voucherState=(select id from eap_EnumItem where idEnum = (select id from eap_enum where name='VoucherState' ) and code='01') "
                + " and SaleDeliveryDTO.idcustomer=" + CustomerId;
            if (!ctx.IsAccountAdmin)
            {
                if (ctx.PersonId != null && !string.IsNullOrEmpty(ctx.PersonId.ToString()))
                {
                    whereTxt = whereTxt + " and SaleDeliveryDTO.idclerk=" + ctx.PersonId?.ToString();
                }
                else
                {
                    return 0.ToString("0.00");
                }
            }
            if (!isHaveTaxAmount)
            {
                return MBSaleDeliveryBP.MBNull;
            }
            // When revenue is booked on invoices, the same conditions are moved to the invoice
            // alias. The query below then targets SA_SaleInvoice directly, so it does not call
            // PreResolveBussinessSql.
            if (!isDeliveryAccount)
            {
                whereTxt = whereTxt.Replace("SaleDeliveryDTO.", "SaleInvoiceDTO.");
            }
            //单据权限
            if (isDeliveryAccount)
            {
                // The voucher-level data rights from AuthHelper are added as an extra AND
                // condition. Its text must be valid inside this WHERE clause.
                AuthHelper<SaleDeliveryDTO> authHelper = new AuthHelper<SaleDeliveryDTO>();
                whereTxt = whereTxt + " and " + authHelper.GetVoucherAuth();
                sql = "select sum(origTaxAmount) as OrigAmount from SA_SaleDelivery SaleDeliveryDTO where 1=1 ";
            }
            else
            {
                AuthHelper<SaleInvoiceDTO> authHelper = new AuthHelper<SaleInvoiceDTO>();
                whereTxt = whereTxt + " and " + authHelper.GetVoucherAuth();
                sql = "select sum(origTaxAmount) as OrigAmount from SA_SaleInvoice SaleInvoiceDTO where 1=1 ";
            }
            
            sql += whereTxt;
            // The header origTaxAmount values are summed. When no voucher matches, SUM yields NULL
            // and GetValueFromDB reports it as "0.00", so an empty result and a zero total look
            // the same to the client.
            return GetValueFromDB(sql);
        }

        /// <summary>
        /// 获取预收总额
        /// </summary>
        /// <returns></returns>
        private string GetPreReceive(int CustomerId)
        {
            // Advance balance and credit line are both controlled by the partner ARBalance field
            // right, not by the tax-amount right.
            if (!isHaveCredit)
            {
                return MBSaleDeliveryBP.MBNull;
            }
            // The INNER JOIN means that a partner with no AA_Partner_Receive row returns no value
            // at all. GetValueFromDB then reports "0.00". No clerk or voucher filter applies to
            // this figure.
            string sql = "select PartnerReceiveDTO.AdvRBalance from AA_Partner PartnerDTO INNER JOIN dbo.AA_Partner_Receive PartnerReceiveDTO ON PartnerDTO.id = PartnerReceiveDTO.idPartner where PartnerDTO.id=" + CustomerId;
            return GetValueFromDB(sql);
        }

        /// <summary>
        /// 获取销售信用额度
        /// </summary>
        /// <returns></returns>
        private string GetSaleCreditLine(int CustomerId)
        {
            if (!isHaveCredit)
            {
                return MBSaleDeliveryBP.MBNull;
            }
            // The credit line is read straight from AA_Partner by id. No clerk, date or
            // voucher-rights filter applies, so any user holding the credit right sees the same
            // value for a given customer.
            string sql = "select SaleCreditLine from AA_Partner where id=" + CustomerId;
            return GetValueFromDB(sql);
        }

        /// <summary>
        /// 从数据库取值赋值
        /// </summary>
        /// <param name="StrSql"></param>
        /// <returns></returns>
        private string GetValueFromDB(string StrSql)
        {
            // DBNull and null both become "0.00". Any other value must convert to decimal, and it
            // is formatted with exactly two decimals.
            object obj = DBSessionFactory.getDBSession().findValue(StrSql);
            if (obj == DBNull.Value || obj == null)
            {
                return 0.ToString("0.00");
            }
            else
            {
                // Convert.ToDecimal accepts any numeric column type, and the "0.00" format rounds
                // to two places. For example, 12.3456 becomes "12.35" and 7 becomes "7.00".
                return Convert.ToDecimal(obj).ToString("0.00");
            }
        }
        /// <summary>
        /// 获取顶层页面销售欠款业务数据(根据客户ID)
        /// </summary>
        /// <param name="MBSaleCustomer"></param>
        /// <returns></returns>
        public MBSaleCustomerReturnDTO GetCustomerDebtDetialByID(MBSaleCustomerDTO MBSaleCustomer)
        {
            // mbSR starts empty. On the early returns below, DocCount and ArrearsRecs are never
            // set, so the client receives only the placeholder totals, the dates and an empty
            // currency.
            MBSaleCustomerReturnDTO mbSR = new MBSaleCustomerReturnDTO();
            ServiceFactory.getService();
            // Users who are neither account admin nor linked to a person, or who lack the
            // tax-amount field right, get the MBNull placeholder for the totals and an empty
            // currency. This happens before any query runs.
            if (!ctx.IsAccountAdmin)
            {
                if (ctx.PersonId == null || string.IsNullOrEmpty(ctx.PersonId.ToString()) || !isHaveTaxAmount)
                {
                    mbSR.SaleTotalAmount = MBNull;
                    mbSR.ArrearsTotalAmount = MBNull;
                    mbSR.BeginDate = MBSaleCustomer.BeginDate;
                    mbSR.EndDate = MBSaleCustomer.EndDate;
                    mbSR.OrigCurrency = new MBCurrency() {
                         Name="",
                         Sign=""
                    };
                    return mbSR;
                }
            }
            string sqlField = "SaleDeliveryDTO.VoucherDate";
            // The end date is normalised to ShortDateStyle2 before it is used, so the value echoed
            // back matches the format GetDateSql produces.
            if (!string.IsNullOrEmpty(MBSaleCustomer.EndDate))
            {
                // DateTime.Parse uses the current culture, so an EndDate that cannot be parsed
                // throws here before any query runs. The normalised value is written back onto the
                // request object itself.
                MBSaleCustomer.EndDate = TPDateTime.ToString(
                DateTime.Parse(MBSaleCustomer.EndDate), TPDateTime.ToStringStyle.ShortDateStyle2);
            }
            // beginDate and endDate are local copies that are passed by ref to GetDateSql. For the
            // preset ranges they are overwritten there, and for Custom they keep the request's
            // values.
            string beginDate = MBSaleCustomer.BeginDate;
            string endDate = MBSaleCustomer.EndDate;
            // strWhere has no leading " and " because it follows "where {0}" directly in the
            // summary query. Every part appended later begins with " and ".
            string strWhere = "  SaleDeliveryDTO.voucherState=(select id from eap_EnumItem where idEnum = (select id from eap_enum where name='VoucherState' ) and code='01') "
                + " and SaleDeliveryDTO.isCancel=(select id from eap_EnumItem where idEnum = (select id from eap_enum where name='VoucherSettleState') and code='NoSettle')"
                + " and SaleDeliveryDTO.idcustomer=" + MBSaleCustomer.CustomerID;
            // For a non-admin, figures are limited to vouchers where this person is the clerk. The
            // else branch is reached only when PersonId is empty, which the check above already
            // covers unless tax rights apply.
            if (!ctx.IsAccountAdmin)
            {
                if (ctx.PersonId != null && !string.IsNullOrEmpty(ctx.PersonId.ToString()))
                {
                    strWhere = strWhere + " and SaleDeliveryDTO.idclerk=" + ctx.PersonId?.ToString();
                }
                else
                {
                    mbSR.SaleTotalAmount = "0.00";
                    mbSR.ArrearsTotalAmount = "0.00";
                    mbSR.BeginDate = MBSaleCustomer.BeginDate;
                    mbSR.EndDate = MBSaleCustomer.EndDate;
                    mbSR.OrigCurrency = new MBCurrency()
                    {
                        Name = "",
                        Sign = ""
                    };
                    return mbSR;
                }
            }
            // GetDateSql fills beginDate and endDate through ref for the preset ranges. That is
            // why the values echoed back to the client below are read after this call.
            strWhere += GetDateSql((DateSearchEnum)MBSaleCustomer.DateRange,
                sqlField, ref beginDate, ref endDate);
            //币种
            mbSR.OrigCurrency = GetOrigCurrency(MBSaleCustomer.CustomerID, GetDateSql((DateSearchEnum)MBSaleCustomer.DateRange,
                sqlField, ref beginDate, ref endDate));
            // GetOrigCurrency receives the same date filter but builds its own status, customer
            // and clerk conditions, and it also limits to vouchers dated up to today. A
            // future-dated voucher can therefore count in the totals without affecting the
            // reported currency.
            mbSR.BeginDate = beginDate;
            mbSR.EndDate = endDate;
            //销售欠款总额、销售总额

            string auth = string.Empty;
            // The rights helper follows the accounting mode, which is the same choice
            // PreResolveBussinessSql makes when it decides whether the query ends up on delivery
            // or invoice tables.
            if (isDeliveryAccount)
            {
                AuthHelper<SaleDeliveryDTO> authHelper = new AuthHelper<SaleDeliveryDTO>();
                auth = authHelper.GetVoucherAuth();
            }
            else
            {
                AuthHelper<SaleInvoiceDTO> authHelper = new AuthHelper<SaleInvoiceDTO>();
                auth = authHelper.GetVoucherAuth();
            }
            strWhere = strWhere + " and " + auth;

            // The debt column is the per-voucher sum of line tax amount minus settled amount, with
            // nulls counted as 0. For example, lines of 100 and 50 with 30 settled give 120.
            // totalCount counts the vouchers that pass strWhere, not their lines.
            string sql = @"select  sum(SaleDeliveryDTO.origTaxAmount) as SaleTotalAmount,  sum(temp.ROrigAmount) as ROrigAmount,count(1) as totalCount from SA_SaleDelivery SaleDeliveryDTO
left join (	select sum(isnull(SaleDeliveryDetails.origTaxAmount,0)-isnull(SaleDeliveryDetails.origSettleAmount,0)) as RorigAmount,SaleDeliveryDTO.ID voucherID
	from SA_SaleDelivery_b SaleDeliveryDetails 
	left join SA_SaleDelivery SaleDeliveryDTO on SaleDeliveryDetails.idSaleDeliveryDTO=SaleDeliveryDTO.ID
	group by SaleDeliveryDTO.ID) temp on temp.voucherID = SaleDeliveryDTO.id where {0}";
            // The same strWhere, with the date filter and voucher rights, is passed on to the page
            // query. The totals, the document count and the listed rows are therefore filtered
            // identically.
            sql = string.Format(sql, strWhere);
            // PageIndex is 1-based. For example, PageIndex 2 with PageSize 10 gives beginIndex 10
            // and endIndex 20, which selects ROW_NUMBER rows 11 to 20 in GetSaleCustomerDetailDTO.
            // A PageIndex of 0 gives a negative start and returns no rows.
            int beginIndex = (MBSaleCustomer.PageIndex - 1) * MBSaleCustomer.PageSize;
            int endIndex = MBSaleCustomer.PageIndex * MBSaleCustomer.PageSize;
            DBSession dbSession = DBSessionFactory.getDBSession();
            PreResolveBussinessSql(ref sql);
            // An aggregate query without GROUP BY returns exactly one row even when nothing
            // matches. In that case the sums are NULL and totalCount is 0, which the checks below
            // turn into "0.00" and 0.
            DataTable summaryDt = dbSession.findDataTable(sql);
            if (summaryDt.Rows.Count > 0)
            {
                if (summaryDt.Rows[0]["ROrigAmount"] != DBNull.Value)
                {
                    mbSR.ArrearsTotalAmount = Convert.ToDecimal(summaryDt.Rows[0]["ROrigAmount"]).ToString("0.00");
                }
                else {
                    mbSR.ArrearsTotalAmount = "0.00";
                }
                if (summaryDt.Rows[0]["SaleTotalAmount"] != DBNull.Value)
                {
                    mbSR.SaleTotalAmount = Convert.ToDecimal(summaryDt.Rows[0]["SaleTotalAmount"]).ToString("0.00");
                }
                else {
                    mbSR.SaleTotalAmount = "0.00";
                }
                // DocCount is the number of matching vouchers. The client can derive the page
                // count from it. For example, 25 vouchers with PageSize 10 need 3 pages, the last
                // holding rows 21 to 25.
                mbSR.DocCount = Convert.ToInt32(summaryDt.Rows[0]["totalCount"]);
                //欠款明细明细
                mbSR.ArrearsRecs = GetSaleCustomerDetailDTO(strWhere, beginIndex, endIndex) as List<MBSaleCustomerReturnDetailDTO>;
            }

            return mbSR;
        }

        /// <summary>
        /// 获取明细表欠款单据
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="beginIndex"></param>
        /// <param name="endIndex"></param>
        /// <returns></returns>
        private IList<MBSaleCustomerReturnDetailDTO> GetSaleCustomerDetailDTO(string strWhere, int beginIndex, int endIndex)
        {
            // Rows are numbered by voucher date so that a page can be cut out with the bounds
            // passed in. Vouchers that share a date have no further ordering, so their order
            // between pages is not fixed.
            string sql = @"select voucherdate as CreateDate,code as DocNo,origTaxAmount as SaleAmount,temp.ROrigAmount as ArrearsAmount,RecivingMaturity as ReceivablesDate,CurrencyName,CurrencySign from(
select ROW_NUMBER() over(order by voucherdate) as paixu, voucherdate, SaleDeliveryDTO.code, origTaxAmount, temp.ROrigAmount, RecivingMaturity,Currency.name as CurrencyName,Currency.currencySign as CurrencySign from SA_SaleDelivery SaleDeliveryDTO
  left join AA_Currency Currency on SaleDeliveryDTO.idcurrency=Currency.id
  left join(select sum(isnull(SaleDeliveryDetails.origTaxAmount,0)-isnull(SaleDeliveryDetails.origSettleAmount,0)) as RorigAmount,SaleDeliveryDTO.ID voucherID
	from SA_SaleDelivery_b SaleDeliveryDetails 
	left join SA_SaleDelivery SaleDeliveryDTO on SaleDeliveryDetails.idSaleDeliveryDTO=SaleDeliveryDTO.ID
	group by SaleDeliveryDTO.ID ) temp on temp.voucherID = SaleDeliveryDTO.id where {0}) temp
    where temp.paixu > {1} and temp.paixu <= {2}";
            // Both branches format the same placeholders. The invoice branch first rewrites the
            // delivery table and alias names, because this query is not sent through the
            // delivery-only wording unchanged.
            if (!isDeliveryAccount)
            {
                sql = sql.Replace("SaleDeliveryDTO", "SaleInvoiceDTO").Replace("SA_SaleDelivery", "SA_SaleInvoice");
                sql = string.Format(sql, strWhere, beginIndex, endIndex );
            }
            else {
                sql = string.Format(sql, strWhere,beginIndex, endIndex);
            }
            // In invoice mode the SQL already uses invoice names at this point.
            // PreResolveBussinessSql's delivery-to-invoice replacements then find nothing left to
            // change, and the call has no effect.
            DBSession dbSession = DBSessionFactory.getDBSession();
            PreResolveBussinessSql(ref sql);
            // The outer select renames the columns to CreateDate, DocNo, SaleAmount,
            // ArrearsAmount, ReceivablesDate, CurrencyName and CurrencySign. These are the names
            // the rows carry into the entity mapping.
            return MBDBHelper.GetEntities<MBSaleCustomerReturnDetailDTO>(dbSession.findDataTable(sql));
        }

        /// <summary>
        /// 获取时间查询条件
        /// </summary>
        /// <param name="dateRange"></param>
        /// <param name="sqlField"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <returns></returns>
        private string GetDateSql(DateSearchEnum DataRange, string sqlField,ref string BeginDate,ref string EndDate)
        {
            // The current period is taken from the server clock, not from a login date. Thismonth,
            // Premonth and Thisquarter all follow the server's today.
            IPeriodService PeriodFactory = ServiceFactory.getService() as IPeriodService;
            DateTime loginDate = DateTime.Now;
            PeriodDTO currentPeriodInfo = PeriodFactory.GetPeriodInfo(loginDate);
            // DataRange decides BeginDate and EndDate for the preset ranges. For Custom and any
            // unknown value, the caller's strings pass through unchanged, and the filter is built
            // only from what they contain.
            switch (DataRange)
            {
                case DateSearchEnum.All:
                    //返回空的时间查询条件
                    return string.Empty;
                case DateSearchEnum.Premonth:
                    //上月
                    var prevPeriod = PeriodFactory.GetPrevPeriodInfo(currentPeriodInfo);
                    // Begin strings use ShortDateStyle and end strings use ShortDateStyle2. Both
                    // are parsed back with DateTime.Parse further down, so each style must be one
                    // that parses in the current culture.
                    BeginDate = TPDateTime.ToString(prevPeriod.BeginDate, TPDateTime.ToStringStyle.ShortDateStyle);
                    EndDate = TPDateTime.ToString(prevPeriod.EndDate, TPDateTime.ToStringStyle.ShortDateStyle2);
                    break;
                case DateSearchEnum.Thismonth:
                    BeginDate = TPDateTime.ToString(currentPeriodInfo.BeginDate, TPDateTime.ToStringStyle.ShortDateStyle);
                    EndDate = TPDateTime.ToString(currentPeriodInfo.EndDate, TPDateTime.ToStringStyle.ShortDateStyle2);
                    break;
                // This range covers the current period plus up to two earlier ones, but it never
                // goes before the first period of the year. With the current period third or
                // later, it starts two periods back. With the current period second, it starts at
                // the first period. With the current period first, it starts at the current
                // period.
                case DateSearchEnum.Thisquarter:
                    PeriodDTO currentPeriodInfo2 = currentPeriodInfo;
                    PeriodDTO firstPeriodInfo = PeriodFactory.GetFirstPeriodInfo();
                    if (currentPeriodInfo.BeginDate > firstPeriodInfo.BeginDate)
                    {
                        currentPeriodInfo2 = PeriodFactory.GetPrevPeriodInfo(currentPeriodInfo);
                        if (currentPeriodInfo2.BeginDate > firstPeriodInfo.BeginDate)
                        {
                            currentPeriodInfo2 = PeriodFactory.GetPrevPeriodInfo(currentPeriodInfo2);
                        }
                    }
                    BeginDate = TPDateTime.ToString(currentPeriodInfo2.BeginDate, TPDateTime.ToStringStyle.ShortDateStyle);
                    // EndDate is always the end of the current period, whichever period was chosen
                    // as the start.
                    EndDate = TPDateTime.ToString(currentPeriodInfo.EndDate, TPDateTime.ToStringStyle.ShortDateStyle2);
                    break;
                case DateSearchEnum.Custom:
                    //自定义时间
                    break;
                default:
                    break;
            }
            // The ref parameters keep the derived strings for the caller. These local copies only
            // turn null into an empty string for the four-way choice below.
            string beginDate = BeginDate ?? string.Empty;
            string endDate = EndDate ?? string.Empty;
            // An empty string on either side drops that bound. Both empty gives no date filter, so
            // every voucher date matches. A null BeginDate or EndDate is treated as empty.
            if (beginDate == string.Empty && endDate == string.Empty)
            {
                return string.Empty;
            }
            else if (beginDate != string.Empty && endDate == string.Empty)
            {
                // The begin bound uses the Date style and the end bound uses ShortDateEnd, so a
                // single-day range still includes that whole day.
                return string.Format(" and {0}>={1}",
                    sqlField, TPDateTime.ToSQL(DateTime.Parse(beginDate), TPDateTime.ToSQLStyle.Date));
            }
            else if (beginDate == string.Empty && endDate != string.Empty)
            {
                return string.Format(" and {0}<={1}",
                    sqlField, TPDateTime.ToSQL(DateTime.Parse(endDate), TPDateTime.ToSQLStyle.ShortDateEnd));
            }
            else
            {
                // Both bounds give an inclusive range. For example, a begin of day D and an end of
                // day E produce voucherDate >= the start of D AND voucherDate <= the end of E.
                return string.Format(" and {0}>={1} AND {0}<={2}  ",
                           sqlField, TPDateTime.ToSQL(DateTime.Parse(beginDate), TPDateTime.ToSQLStyle.Date),
                          TPDateTime.ToSQL(DateTime.Parse(endDate), TPDateTime.ToSQLStyle.ShortDateEnd));
            }
        }

        /// <summary>
        /// 创建账单
        /// </summary>
        /// <param name="CustomerID"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <returns></returns>
        public string CreateCustomerDebtStatementByID(int CustomerID, string BeginDate, string EndDate)
        {
            // Only EndDate is normalised to ShortDateStyle2. BeginDate is kept as the caller sent
            // it, and both strings are later parsed again to print on the statement.
            string beginDate = BeginDate;
            string endDate = EndDate;
            if (!string.IsNullOrEmpty(EndDate))
            {
                endDate = TPDateTime.ToString(
                DateTime.Parse(EndDate), TPDateTime.ToStringStyle.ShortDateStyle2);
            }
            // strWhere starts with " and " because it is appended after "where 1=1" in the
            // statement query.
            string strWhere = " and SaleDeliveryDTO.voucherState=(select id from eap_EnumItem where idEnum = (select id from eap_enum where name='VoucherState' ) and code='01') "
                + " and SaleDeliveryDTO.isCancel=(select id from eap_EnumItem where idEnum = (select id from eap_enum where name='VoucherSettleState') and code='NoSettle')"
                + " and SaleDeliveryDTO.idcustomer=" + CustomerID;
            // Custom leaves the caller's dates as they are, so an empty BeginDate or EndDate
            // simply drops that bound.
            strWhere += GetDateSql(DateSearchEnum.Custom, "SaleDeliveryDTO.voucherDate",
                ref beginDate, ref endDate);
            // A non-admin without a linked person gets null instead of a statement, and no file is
            // uploaded.
            if (!ctx.IsAccountAdmin)
            {
                if (ctx.PersonId != null && !string.IsNullOrEmpty(ctx.PersonId.ToString()))
                {
                    strWhere = strWhere + " and SaleDeliveryDTO.idclerk=" + ctx.PersonId?.ToString();
                }
                else
                {
                    return null;
                }
            }
            // Both refusals return null before the voucher query runs. The caller gets no
            // statement, and nothing is uploaded.
            if (!isHaveTaxAmount)
            {
                return null;
            }
            // The statement lists delivery vouchers, so the delivery's voucher rights apply
            // whichever voucher the account settles by.
            strWhere = strWhere + " and " + new AuthHelper<SaleDeliveryDTO>().GetVoucherAuth();
            // There is one row per delivery voucher. max() picks the single currency name that the
            // voucher has.
            string sql = @"select max(Currency.name) as CurrencyName,SaleDeliveryDTO.VoucherDate,SaleDeliveryDTO.code as VoucherCode, sum(isnull(SaleDeliveryDetails.origTaxAmount,0)-isnull(SaleDeliveryDetails.origSettleAmount,0)) as RorigAmount,sum(SaleDeliveryDetails.origTaxAmount) as SaleAmount,SaleDeliveryDTO.RecivingMaturity as ReceivablesDate  from SA_SaleDelivery_b SaleDeliveryDetails
                            left Join SA_SaleDelivery SaleDeliveryDTO ON SaleDeliveryDetails.idSaleDeliveryDTO = SaleDeliveryDTO.ID 
                            left join AA_Currency Currency on  Currency.id= SaleDeliveryDTO.idcurrency                      
                            where 1=1";
            // Grouping by voucher id as well as date, code and maturity keeps one row per voucher,
            // even when two vouchers share a code or a date.
            string group = @"	group by SaleDeliveryDTO.id, SaleDeliveryDTO.VoucherDate,SaleDeliveryDTO.code,SaleDeliveryDTO.RecivingMaturity";
            sql = sql + strWhere + group;
            DBSession dbSession = DBSessionFactory.getDBSession();
            PreResolveBussinessSql(ref sql);
            // The aliases VoucherDate, VoucherCode, RorigAmount, SaleAmount, ReceivablesDate and
            // CurrencyName are what GetStatementDebt reads from each MBCustomerDebtStatement.
            IList<MBCustomerDebtStatement> mbCDList = MBDBHelper.GetEntities<MBCustomerDebtStatement>(dbSession.findDataTable(sql));

            //获取客户
            string customerName = "";
            // The customer name is read from AA_partner by id. Convert.ToString turns a missing
            // row or a NULL name into an empty string, so the statement then shows no name.
            string sqlCustomer = "select Name from AA_partner where id="+ CustomerID;
            customerName = Convert.ToString(dbSession.findValue(sqlCustomer));
            // beginDate is the caller's raw string and endDate the normalised one.
            // GetStatementDebt parses both again for display, and an empty one blanks its
            // placeholder.
            string strhtml = GetStatementDebt(mbCDList, beginDate, endDate, customerName);

            // The returned value is whatever UploadFile gives back for the generated HTML, not the
            // HTML itself.
            CSPFile sa = new CSPFile();
            return sa.UploadFile(strhtml);
        }

        /// <summary>
        /// 获取账单Html 模板
        /// </summary>
        /// <returns></returns>
        private string GetStatementTemplate()
        {
            string template;
            // The template is cached through a WeakReference, so the garbage collector may reclaim
            // it at any time. A null Target is therefore an expected state, and the resource is
            // read again when that happens. The static field is shared across instances and is not
            // locked, so concurrent callers may each reload it.
            if (wr == null)
            {
                // The manifest name must match the embedded resource exactly. Otherwise
                // GetManifestResourceStream returns null and the StreamReader constructor throws
                // ArgumentNullException.
                Assembly _assembly = Assembly.GetExecutingAssembly();
                StreamReader _textStreamReader = new StreamReader(_assembly.GetManifestResourceStream("Ufida.T.SA.BP.MB.MBResource.statement.html"));
                template = _textStreamReader.ReadToEnd(); ;
                wr = new WeakReference(template);
            }
            // Just after creation the Target normally still holds the string read above, so the
            // else branch returns it. A collection in between only causes a second read of the
            // resource.
            if (wr.Target == null)
            {
                Assembly _assembly = Assembly.GetExecutingAssembly();
                StreamReader _textStreamReader = new StreamReader(_assembly.GetManifestResourceStream("Ufida.T.SA.BP.MB.MBResource.statement.html"));
                template = _textStreamReader.ReadToEnd(); ;
                wr.Target = template;
            }
            else
            {
                // Strings are immutable, so the cached template is never changed by callers. The
                // Replace calls in GetStatementDebt each produce a new string.
                template = wr.Target.ToString();
            }
            return template;
        }

        /// <summary>
        /// 用html 生成账单
        /// </summary>
        /// <param name="mbCDList"></param>
        /// <returns></returns>
        private string GetStatementDebt(IList<MBCustomerDebtStatement> mbCDList, string beginDate, string endDate, string customerName)
        {
            // Placeholders are replaced by plain string substitution. A placeholder missing from
            // the template is silently left out, and the values are inserted without HTML
            // encoding.
            string template = GetStatementTemplate();
            IAccount account = ServiceFactory.getService() as IAccount;
            // The company name from the account's attached info fills the {ProductName}
            // placeholder further down.
            string companyName = account.GetAttachInfo().CompanyName;
            if (!string.IsNullOrEmpty(beginDate))
            {
                // Dates are parsed back from their strings and rendered in the type1 style. An
                // empty bound replaces its placeholder with nothing, so the statement then shows
                // an open-ended range.
                template = template.Replace("{BeginDate}", TPDateTime.ToString(DateTime.Parse(beginDate), TPDateTime.ToStringStyle.type1));
            }
            else
            {
                template = template.Replace("{BeginDate}", "");
            }
            if (!string.IsNullOrEmpty(endDate))
            {
                template = template.Replace("{EndDate}", TPDateTime.ToString(DateTime.Parse(endDate), TPDateTime.ToStringStyle.type1));
            }
            else
            {
                template = template.Replace("{EndDate}", "");
            }
            // {TotalCount} is the number of voucher rows only. The totals row appended later is
            // not counted.
            template = template.Replace("{TotalCount}", mbCDList.Count.ToString());
            // Replace matches the literal token {CustmoerName}, so the template must contain that
            // exact token for the customer name to appear.
            template = template.Replace("{CustmoerName}", customerName);
            int count = 1;

            StringBuilder sbTr = new StringBuilder();
            decimal amount1 = 0, amount2 = 0;
            string currencyName = null;
            // Per-row amounts carry their own currency names. The totals row shows a currency name
            // only when every row had the same one. Rows with an empty name do not break that
            // check, because an empty name resets the first-seen name.
            bool currencyIsOne = true;
            template = template.Replace("{ProductName}", companyName);
            foreach (MBCustomerDebtStatement mbCD in mbCDList)
            {
                string strTr1 = @"<tr>
                    <td> {0} </td>
                    <td>{1}</td>
                   <td>{2}</td>
                   <td class='red'>{3}</td>
				   <td>{4}</td>
				   <td>{5}</td>
			      </tr>";

                // Row numbers start at 1 and follow the order of the query result, which is
                // grouped but not sorted.
                strTr1 = String.Format(strTr1, count, mbCD.VoucherDate, mbCD.VoucherCode, mbCD.RorigAmount + mbCD.CurrencyName, mbCD.SaleAmount + mbCD.CurrencyName, mbCD.ReceivablesDate);
                if (string.IsNullOrEmpty(currencyName))
                {
                    currencyName = mbCD.CurrencyName;
                }
                else if (currencyName != mbCD.CurrencyName && currencyIsOne)
                {
                    currencyIsOne = false;
                }
                // Totals are summed as decimals from the row values, so a row value that cannot be
                // converted throws an exception here.
                amount1 += Convert.ToDecimal(mbCD.RorigAmount);
                amount2 += Convert.ToDecimal(mbCD.SaleAmount);
                count++;
                sbTr.Append(strTr1);
            }
            if (!currencyIsOne)
            {
                currencyName = "";
            }
            string strTr = @"<tr>
                <td>合计</td>
                <td></td >
                <td> </td>
                <td class='red'>{0}</td>
				<td>{1}</td>
				<td></td>
                </tr>";
            // Totals are formatted with two decimals, while row amounts are concatenated as they
            // are, so the rows and the totals row may show different numbers of decimals.
            strTr = String.Format(strTr, amount1.ToString("0.00") + currencyName, amount2.ToString("0.00") + currencyName);
            sbTr.Append(strTr);
            // The voucher rows and the totals row replace the single {datatr} placeholder in one
            // step, so the template needs that token where the table body goes.
            template = template.Replace("{datatr}", sbTr.ToString());
            return template;
        }

        /// <summary>
        /// 客户已开单客商
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public IList<string> GetCustomerHasDebt(string ids)
        {
            // Every character except digits and commas is removed. Because of this, an empty or
            // null ids value becomes "in ()", and repeated commas stay in place.
            ids = Regex.Replace(ids ?? string.Empty, "[^0-9,]", string.Empty);
            // Only vouchers dated up to the end of today count. The settle state is not filtered,
            // so any voucher in state "01" counts, and the line remainders alone decide whether a
            // customer has debt.
            string strWhere = " and SaleDeliveryDTO.voucherDate <= " + TPDateTime.ToSQL(DateTime.Now, TPDateTime.ToSQLStyle.ShortDateEnd)
                + " and SaleDeliveryDTO.voucherState=(select id from eap_EnumItem where idEnum = (select id from eap_enum where name='VoucherState' ) and code='01') "
                + " and SaleDeliveryDTO.idcustomer in (" + ids + ")";
            if (!ctx.IsAccountAdmin)
            {
                if (ctx.PersonId != null && !string.IsNullOrEmpty(ctx.PersonId.ToString()))
                {
                    strWhere = strWhere + " and SaleDeliveryDTO.idclerk=" + ctx.PersonId?.ToString();
                }
                else
                {
                    // A non-admin without a linked person gets null, not an empty list, so callers
                    // must handle both results.
                    return null;
                }
            }
            string sql = @"select  SaleDeliveryDTO.idcustomer, sum(isnull(SaleDeliveryDetails.origTaxAmount,0)-isnull(SaleDeliveryDetails.origSettleAmount,0)) as RorigAmount from SA_SaleDelivery SaleDeliveryDTO 
                left join SA_SaleDelivery_b SaleDeliveryDetails on SaleDeliveryDTO.id = SaleDeliveryDetails.idSaleDeliveryDTO where 1 =1 ";
            // Grouping by customer gives one row per customer. The LEFT JOIN keeps vouchers
            // without lines, and isnull turns their missing amounts into 0. A customer with only
            // such vouchers sums to 0 and is dropped below.
            sql = sql + strWhere + " group by SaleDeliveryDTO.idcustomer ";

            DBSession dbSession = DBSessionFactory.getDBSession();
            PreResolveBussinessSql(ref sql);
            DataTable dt = dbSession.findDataTable(sql);
            IList<string> ids2 = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                // Only customers whose outstanding total is non-zero are returned. A negative
                // balance from returns also counts as debt.
                if (dr["RorigAmount"] != DBNull.Value && Convert.ToDecimal(dr["RorigAmount"]) != 0)
                {
                    ids2.Add(dr["idcustomer"].ToString());
                }
            }
            return ids2;
        }

        #region 核算收入

        /// <summary>
        /// 处理处理后的预置sql语句
        /// </summary>
        /// <param name="strSql"></param>
        private void PreResolveBussinessSql(ref string strSql)
        {
            // The SQL built in this class is written against the delivery tables and aliases, and
            // this method points it at the invoice tables when revenue is booked on invoices.
            // Every query that may run on either set of tables must pass through here before it is
            // executed.
            if (isDeliveryAccount)
            {
                // This mirrors the invoice branch: the plain table name is replaced first, and
                // that already converts the "_b" detail table.
                strSql = strSql.Replace("SA_SaleInvoice", "SA_SaleDelivery");
                strSql = strSql.Replace("SA_SaleInvoice_b", "SA_SaleDelivery_b");
                strSql = strSql.Replace("SaleInvoiceDTO", "SaleDeliveryDTO");
                strSql = strSql.Replace("SaleInvoiceDetails", "SaleDeliveryDetails");
            }
            else
            {
                // Replacing "SA_SaleDelivery" also rewrites "SA_SaleDelivery_b" to
                // "SA_SaleInvoice_b", so the next line never finds a match. Alias names are
                // swapped the same way, with "SaleDeliveryDTO" handled before
                // "SaleDeliveryDetails".
                strSql = strSql.Replace("SA_SaleDelivery", "SA_SaleInvoice");
                strSql = strSql.Replace("SA_SaleDelivery_b", "SA_SaleInvoice_b");
                strSql = strSql.Replace("SaleDeliveryDTO", "SaleInvoiceDTO");
                strSql = strSql.Replace("SaleDeliveryDetails", "SaleInvoiceDetails");
            }
        }

        #endregion

        #region 销售预收
        /// <summary>
        /// 取得预收可选DTO列表
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public IList<MBPreSettle> GetPreReceiveseDTOList(SaleDeliveryDTO dto)
        {
            // The customer, settlement customer, currency and marketing organ are filled in on the
            // incoming dto itself, which is then handed to FindAdvNew together with the
            // voucher-type map.
            IArapExtendBookkeeping iArap = ServiceFactory.getService() as IArapExtendBookkeeping;
            ICurrencyService currencyService = ServiceFactory.getService() as ICurrencyService;
            IPartnerService partnerService = ServiceFactory.getService() as IPartnerService;
            NewDTOPersister persister = new NewDTOPersister();
            dto.Customer = partnerService.FindById(dto.Idcustomer);
            // If no settlement customer is given, the customer's settlement partner is used. This
            // must happen before the settle customer is loaded on the next line.
            if (dto.IdsettleCustomer == null || string.IsNullOrEmpty(dto.IdsettleCustomer.ToString()))
            {
                dto.IdsettleCustomer = dto.Customer.IdSettlementPartner;
            }
            dto.SettleCustomer = partnerService.FindById(dto.IdsettleCustomer);
            // A missing currency defaults to the native currency, and both Currency and Idcurrency
            // are set, so later code sees a consistent pair.
            if (dto.Idcurrency == null)
            {
                dto.Currency = currencyService.GetNative();
                dto.Idcurrency = dto.Currency.ID;
            }
            else
            {
                dto.Currency = currencyService.FindById(dto.Idcurrency);
            }
            // The marketing organ always comes from the current user, and it replaces any value
            // the client sent.
            var salecurrentUser = ((IUserService)ServiceFactory.getService()).GetCurrentUser();
            dto.IdmarketingOrgan = salecurrentUser.IdMarketingOrgan;

            OqlCommand build1 = new OqlCommand();
            // Both ids are reduced to digits before they go into the OQL. A null IdsettleCustomer
            // would fail in ToString here.
            build1.WhereOql = " idSaleDeliveryDTO=" + Regex.Replace(dto.ID.ToString(), "[^0-9]", string.Empty) + " and SaleDelivery.IdsettleCustomer=" + Regex.Replace(dto.IdsettleCustomer.ToString(), "[^0-9]", string.Empty);
            // preReceiveList stays null unless the operation field is "1". New vouchers therefore
            // get only FindAdvNew's rows, and voucherTypeDic stays empty.
            IList preReceiveList = null;
            Dictionary<string, string> voucherTypeDic = new Dictionary<string, string>();
            IList<DTO> prereceivesDTOList = new List<DTO>();
            //编辑单据
            if ((dto.GetDynamicFieldValue("operation")).ToString() == "1")
            {
                // The operation dynamic field must be present, because its value is turned into a
                // string. Only "1" loads the offset rows already saved for this voucher and
                // settlement customer.
                preReceiveList = persister.Search(new SaleDeliveryPreReceiveDTO(), build1);
            }
            if (preReceiveList != null && preReceiveList.Count > 0)
            {
                foreach (SaleDeliveryPreReceiveDTO presaleDeliveryPreReceive in preReceiveList)
                {
                    if (voucherTypeDic.ContainsKey(presaleDeliveryPreReceive.IdvoucherType.ToString()))
                    {
                        // This produces one comma-separated id list per voucher type. For example,
                        // type 7 with vouchers 11 and 12 gives "11,12".
                        voucherTypeDic[presaleDeliveryPreReceive.IdvoucherType.ToString()] = voucherTypeDic[presaleDeliveryPreReceive.IdvoucherType.ToString()] + "," + presaleDeliveryPreReceive.VoucherID.ToString();
                    }
                    else
                    {
                        voucherTypeDic.Add(presaleDeliveryPreReceive.IdvoucherType.ToString(), presaleDeliveryPreReceive.VoucherID.ToString());
                    }
                    // Saved offset rows go into the result first, followed by the rows FindAdvNew
                    // returns for the same dto.
                    prereceivesDTOList.Add(presaleDeliveryPreReceive);
                }
            }
            //查询预收数据
            foreach (SaleDeliveryPreReceiveDTO preReceiveDTO in iArap.FindAdvNew(dto, voucherTypeDic))
            {
                prereceivesDTOList.Add(preReceiveDTO);
            }
            // The combined list of saved and candidate rows is mapped to MBPreSettle objects for
            // the client.
            return MBDBHelper.GetEntities<MBPreSettle>(prereceivesDTOList);
        }

        /// <summary>
        /// 取得根据销售发货单查询出预收冲抵关系表
        /// </summary>
        /// <param name="idSaleDeliveryDTO"></param>
        /// <returns></returns>
        public IList FindSaleDeliveryPreReceives(object idSaleDeliveryDTO)
        {
            NewDTOPersister persister = new NewDTOPersister();
            OqlCommand build1 = new OqlCommand();
            // The id is reduced to its digits before it enters the OQL. A null idSaleDeliveryDTO
            // throws in ToString.
            build1.WhereOql = " idSaleDeliveryDTO=" + Regex.Replace(idSaleDeliveryDTO.ToString(), "[^0-9]", string.Empty);
            return persister.Search(new SaleDeliveryPreReceiveDTO(), build1);
        }
        #endregion

        #region 源单传递
        public SaleDeliveryDetailListEntity CirculationSaleDeliveryInfo(List<string> VoucherIds, string FromVoucherType, string ToVoucherType, string IdinvoiceType, string NameinvoiceType)
        {
            // Only "SA03" means a sales order source. Any other FromVoucherType is treated as a
            // return delivery.
            if (FromVoucherType == "SA03")
            {
                // The order route passes IdinvoiceType on, so the new delivery can carry the
                // chosen invoice type. The return route does not use it.
                return ConvertSaleDeliveryFromSaleOrder(VoucherIds, IdinvoiceType);
            }
            else
            {
                return ConvertSaleDeliveryFromReturnSaleDelivery(VoucherIds);
            }
        }

        /// <summary>
        /// The target voucher's template data is returned under the key "VoucherDto". SA03 sources
        /// become a delivery, SA01 sources with target SA03 become an order, and everything else is
        /// treated as delivery-to-delivery. Every route enriches each line with warehouse, unit,
        /// free item and batch lists before GetData runs.
        /// </summary>
        public Dictionary<string, object> CirculationYYSaleDeliveryInfo(List<string> VoucherIds, string FromVoucherType, string ToVoucherType, string IdinvoiceType, string NameinvoiceType, string IdCurrency)
        {
            IDataTemplateService DataTemplate = ServiceFactory.getService() as IDataTemplateService;
            Dictionary<string, object> vouchersValues = new Dictionary<string, object>();
            if (FromVoucherType == "SA03")
            {
                SaleDeliveryDTO dto = GetSaleDeliveryDTOFromSaleOrder(VoucherIds, IdinvoiceType, IdCurrency);
                //Distinct表体物料的ID，不做去重就会发现查出N个相同的sql
                MBInventory invt = new MBInventory();
                // The warehouse list is fetched once, and the same list object is attached to
                // every line.
                List<Dictionary<string, string>> WareHourse = invt.GetWareHourse();
                List<string> idinvs = new List<string>();
                foreach (SaleDeliveryDetailDTO detail in dto.SaleDeliveryDetails)
                {
                    if (!idinvs.Contains(detail.Idinventory.ToString()))
                    {
                        idinvs.Add(detail.Idinventory.ToString());
                    }
                }
                Dictionary<string, List<Ufida.T.MB.DTO.FreeItemEntity>> dicFreeItems = new SCMMBHelper().GetFreeItemsByInventoryIDs(idinvs);

                IUnitService unitService = ServiceFactory.getService() as IUnitService;
                // dicUnit caches UnitDTOs by id for this call, so a unit shared by several items
                // is loaded from the unit service only once.
                Dictionary<string, UnitDTO> dicUnit = new Dictionary<string, UnitDTO>();
                foreach (SaleDeliveryDetailDTO d in dto.SaleDeliveryDetails)
                {
                    List<Ufida.T.MB.DTO.UnitEntity> units = new List<Ufida.T.MB.DTO.UnitEntity>();
                    d.SetDynamicFieldValue("WarehouseSource", WareHourse);
                    // DynamicScmSourceDetail is reset to null on every line before the voucher
                    // goes to the client.
                    d.SetDynamicFieldValue(SCMEnum.DynamicScmSourceDetail, null);
                    foreach (InvUnitPriceDTO uit in d.Inventory.InvUnitPriceDTOs)
                    {
                        // Price entries without a loaded Unit are skipped, so a line's UnitSource
                        // can end up empty.
                        if (uit.Unit != null)
                        {
                            Ufida.T.MB.DTO.UnitEntity u = new Ufida.T.MB.DTO.UnitEntity();
                            UnitDTO p;
                            if (dicUnit.ContainsKey(uit.Idunit.ToString()))
                            {
                                p = dicUnit[uit.Idunit.ToString()];
                            }
                            else
                            {
                                p = unitService.FindById(uit.Idunit.ToString());
                                dicUnit.Add(uit.Idunit.ToString(), p);
                            }
                            u.ID = p.ID.ToString();
                            u.Name = p.Name;
                            // ChangeRate comes from the item's own price entry. The name, change
                            // types and main-unit flag come from the shared UnitDTO.
                            u.ChangeRate = uit.RateOfExchange;
                            u.ChangeType = p.ChangeType;
                            u.ChangeType1 = p.ChangeType1;
                            u.IsMainUnit = p.IsMainUnit;
                            units.Add(u);
                        }
                    }
                    d.SetDynamicFieldValue("UnitSource", units);
                    // Items with no free-item configuration get no FreeItems field at all, rather
                    // than an empty list.
                    if (dicFreeItems.ContainsKey(d.Inventory.ID.ToString()))
                    {
                        d.SetDynamicFieldValue("FreeItems", dicFreeItems[d.Inventory.ID.ToString()]);
                    }
                    d.SetDynamicFieldValue("IsBatch", d.Inventory.IsBatch);
                }
                // The SA04 template is used because the orders were converted into a delivery
                // voucher.
                vouchersValues["VoucherDto"] = DataTemplate.GetData("SA04", dto);
            }
            else if (FromVoucherType == "SA01" && ToVoucherType == "SA03")
            {
                MBSaleOrderBP MBSaleOrdeBP = new MBSaleOrderBP();
                SaleOrderDTO SaleOrderDto = MBSaleOrdeBP.CirculationYYSaleOrderInfo(VoucherIds, FromVoucherType, ToVoucherType, IdinvoiceType, NameinvoiceType, IdCurrency);
                //Distinct表体物料的ID，不做去重就会发现查出N个相同的sql
                List<string> idinvs = new List<string>();
                foreach (SaleOrderDetailDTO detail in SaleOrderDto.SaleOrderDetails)
                {
                    // Order lines without an inventory id are left out of the free-item lookup and
                    // are skipped again in the enrichment loop below.
                    if (detail.Idinventory != null && !string.IsNullOrEmpty(detail.Idinventory.ToString()) && !idinvs.Contains(detail.Idinventory.ToString()))
                    {
                        idinvs.Add(detail.Idinventory.ToString());
                    }
                }
                Dictionary<string, List<Ufida.T.MB.DTO.FreeItemEntity>> dicFreeItems = new SCMMBHelper().GetFreeItemsByInventoryIDs(idinvs);

                if (SaleOrderDto != null && SaleOrderDto.SaleOrderDetails != null && SaleOrderDto.SaleOrderDetails.Count > 0)
                {
                    // The resulting order is set to the common business type, with IdbusinessType
                    // set to the string "65".
                    SaleOrderDto.BusinessType = BusinessType.Common;
                    SaleOrderDto.IdbusinessType = "65";
                    IUnitService unitService = ServiceFactory.getService() as IUnitService;
                    Dictionary<string, UnitDTO> dicUnit = new Dictionary<string, UnitDTO>();
                    foreach (SaleOrderDetailDTO orderDetail in SaleOrderDto.SaleOrderDetails)
                    {
                        if (orderDetail.Idinventory != null && !string.IsNullOrEmpty(orderDetail.Idinventory.ToString()))
                        {
                            List<Ufida.T.MB.DTO.UnitEntity> units = new List<Ufida.T.MB.DTO.UnitEntity>();
                            //处理来源源单赋值
                            orderDetail.SetDynamicFieldValue(Ufida.T.SCM.Base.SCMEnum.DynamicScmSourceDetail, null);
                            //处理仓库
                            MBInventory invt = new MBInventory();
                            // GetWareHourse is called once per order line here, while the delivery
                            // routes fetch the list once for all lines.
                            List<Dictionary<string, string>> dicWareHourse = invt.GetWareHourse();
                            orderDetail.SetDynamicFieldValue("WarehouseSource", dicWareHourse);
                            foreach (InvUnitPriceDTO uit in orderDetail.Inventory.InvUnitPriceDTOs)
                            {
                                if (uit.Unit != null)
                                {
                                    Ufida.T.MB.DTO.UnitEntity u = new Ufida.T.MB.DTO.UnitEntity();
                                    UnitDTO p;
                                    if (dicUnit.ContainsKey(uit.Idunit.ToString()))
                                    {
                                        p = dicUnit[uit.Idunit.ToString()];
                                    }
                                    else
                                    {
                                        p = unitService.FindById(uit.Idunit.ToString());
                                        dicUnit.Add(uit.Idunit.ToString(), p);
                                    }
                                    u.ID = p.ID.ToString();
                                    u.Name = p.Name;
                                    u.ChangeRate = uit.RateOfExchange;
                                    u.ChangeType = p.ChangeType;
                                    u.ChangeType1 = p.ChangeType1;
                                    u.IsMainUnit = p.IsMainUnit;
                                    units.Add(u);
                                }
                            }
                            orderDetail.SetDynamicFieldValue("UnitSource", units);
                            if (dicFreeItems.ContainsKey(orderDetail.Inventory.ID.ToString()))
                            {
                                orderDetail.SetDynamicFieldValue("FreeItems", dicFreeItems[orderDetail.Inventory.ID.ToString()]);
                            }
                            orderDetail.SetDynamicFieldValue("IsBatch", orderDetail.Inventory.IsBatch);
                        }
                    }
                }
                // The SA03 template is used. The key and value ArrayLists are parallel, so
                // FromVoucherType and "SA01" are added at matching positions. The values are added
                // only when the template returned the key list.
                Dictionary<string, object> otherInfo = DataTemplate.GetData("SA03", SaleOrderDto);
                if (otherInfo.ContainsKey("DynamicPropertyKeys"))
                {
                    (otherInfo["DynamicPropertyKeys"] as ArrayList).Add("FromVoucherType");
                    (otherInfo["DynamicPropertyValues"] as ArrayList).Add("SA01");
                }
                vouchersValues["VoucherDto"] = otherInfo;
            }
            else
            {
                // This branch covers any FromVoucherType other than SA03, and also SA01 with a
                // target other than SA03. All of these are converted as delivery to delivery.
                SaleDeliveryDTO dto = GetSaleDeliveryDTOFromReturnSaleDelivery(VoucherIds, IdCurrency);
                //Distinct表体物料的ID，不做去重就会发现查出N个相同的sql
                MBInventory invt = new MBInventory();
                List<Dictionary<string, string>> WareHourse = invt.GetWareHourse();
                List<string> idinvs = new List<string>();
                foreach (SaleDeliveryDetailDTO detail in dto.SaleDeliveryDetails)
                {
                    if (!idinvs.Contains(detail.Idinventory.ToString()))
                    {
                        idinvs.Add(detail.Idinventory.ToString());
                    }
                }
                Dictionary<string, List<Ufida.T.MB.DTO.FreeItemEntity>> dicFreeItems = new SCMMBHelper().GetFreeItemsByInventoryIDs(idinvs);

                IUnitService unitService = ServiceFactory.getService() as IUnitService;
                Dictionary<string, UnitDTO> dicUnit = new Dictionary<string, UnitDTO>();
                foreach (SaleDeliveryDetailDTO d in dto.SaleDeliveryDetails)
                {
                    // Location rows carried over from the source lines are cleared, so the new
                    // voucher starts with no location allocation.
                    if (d.InventoryLocations != null)
                    {
                        d.InventoryLocations.Clear();
                    }
                    List<Ufida.T.MB.DTO.UnitEntity> units = new List<Ufida.T.MB.DTO.UnitEntity>();
                    d.SetDynamicFieldValue("WarehouseSource", WareHourse);
                    d.SetDynamicFieldValue(SCMEnum.DynamicScmSourceDetail, null);
                    foreach (InvUnitPriceDTO uit in d.Inventory.InvUnitPriceDTOs)
                    {
                        if (uit.Unit != null)
                        {
                            Ufida.T.MB.DTO.UnitEntity u = new Ufida.T.MB.DTO.UnitEntity();
                            UnitDTO p;
                            if (dicUnit.ContainsKey(uit.Idunit.ToString()))
                            {
                                p = dicUnit[uit.Idunit.ToString()];
                            }
                            else
                            {
                                p = unitService.FindById(uit.Idunit.ToString());
                                dicUnit.Add(uit.Idunit.ToString(), p);
                            }
                            u.ID = p.ID.ToString();
                            u.Name = p.Name;
                            u.ChangeRate = uit.RateOfExchange;
                            u.ChangeType = p.ChangeType;
                            u.ChangeType1 = p.ChangeType1;
                            u.IsMainUnit = p.IsMainUnit;
                            units.Add(u);
                        }
                    }
                    d.SetDynamicFieldValue("UnitSource", units);
                    if (dicFreeItems.ContainsKey(d.Inventory.ID.ToString()))
                    {
                        d.SetDynamicFieldValue("FreeItems", dicFreeItems[d.Inventory.ID.ToString()]);
                    }
                    d.SetDynamicFieldValue("IsBatch", d.Inventory.IsBatch);
                }
                vouchersValues["VoucherDto"] = DataTemplate.GetData("SA04", dto);
            }
            return vouchersValues;
        }

        /// <summary>
        /// This follows the same three routes as CirculationYYSaleDeliveryInfo. It also fills in
        /// return reasons on self-distribution vouchers, passes isDistribution to the delivery
        /// conversion and logs unexpected driver data.
        /// </summary>
        public Dictionary<string, object> CirculationYYSaleDeliveryInfo_Distribution(List<string> VoucherIds, string FromVoucherType, string ToVoucherType, string IdinvoiceType, string NameinvoiceType, string IdCurrency, bool isDistribution)
        {
            IDataTemplateService DataTemplate = ServiceFactory.getService() as IDataTemplateService;
            Dictionary<string, object> vouchersValues = new Dictionary<string, object>();
            if (FromVoucherType == "SA03")
            {
                SaleDeliveryDTO dto = GetSaleDeliveryDTOFromSaleOrder(VoucherIds, IdinvoiceType, IdCurrency);
                //Distinct表体物料的ID，不做去重就会发现查出N个相同的sql
                MBInventory invt = new MBInventory();
                List<Dictionary<string, string>> WareHourse = invt.GetWareHourse();
                List<string> idinvs = new List<string>();
                foreach (SaleDeliveryDetailDTO detail in dto.SaleDeliveryDetails)
                {
                    if (!idinvs.Contains(detail.Idinventory.ToString()))
                    {
                        idinvs.Add(detail.Idinventory.ToString());
                    }
                }
                Dictionary<string, List<Ufida.T.MB.DTO.FreeItemEntity>> dicFreeItems = new SCMMBHelper().GetFreeItemsByInventoryIDs(idinvs);

                IUnitService unitService = ServiceFactory.getService() as IUnitService;
                Dictionary<string, UnitDTO> dicUnit = new Dictionary<string, UnitDTO>();
                foreach (SaleDeliveryDetailDTO d in dto.SaleDeliveryDetails)
                {
                    List<Ufida.T.MB.DTO.UnitEntity> units = new List<Ufida.T.MB.DTO.UnitEntity>();
                    d.SetDynamicFieldValue("WarehouseSource", WareHourse);
                    d.SetDynamicFieldValue(SCMEnum.DynamicScmSourceDetail, null);
                    foreach (InvUnitPriceDTO uit in d.Inventory.InvUnitPriceDTOs)
                    {
                        if (uit.Unit != null)
                        {
                            Ufida.T.MB.DTO.UnitEntity u = new Ufida.T.MB.DTO.UnitEntity();
                            UnitDTO p;
                            if (dicUnit.ContainsKey(uit.Idunit.ToString()))
                            {
                                p = dicUnit[uit.Idunit.ToString()];
                            }
                            else
                            {
                                p = unitService.FindById(uit.Idunit.ToString());
                                dicUnit.Add(uit.Idunit.ToString(), p);
                            }
                            u.ID = p.ID.ToString();
                            u.Name = p.Name;
                            u.ChangeRate = uit.RateOfExchange;
                            u.ChangeType = p.ChangeType;
                            u.ChangeType1 = p.ChangeType1;
                            u.IsMainUnit = p.IsMainUnit;
                            units.Add(u);
                        }
                    }
                    d.SetDynamicFieldValue("UnitSource", units);
                    if (dicFreeItems.ContainsKey(d.Inventory.ID.ToString()))
                    {
                        d.SetDynamicFieldValue("FreeItems", dicFreeItems[d.Inventory.ID.ToString()]);
                    }
                    d.SetDynamicFieldValue("IsBatch", d.Inventory.IsBatch);
                }
                // The return-reason repair runs after line enrichment and before GetData, so the
                // template receives complete enum items.
                RepairSaleDeliveryReturnReason(dto);
                vouchersValues["VoucherDto"] = DataTemplate.GetData("SA04", dto);
            }
            else if (FromVoucherType == "SA01" && ToVoucherType == "SA03")
            {
                MBSaleOrderBP MBSaleOrdeBP = new MBSaleOrderBP();
                SaleOrderDTO SaleOrderDto = MBSaleOrdeBP.CirculationYYSaleOrderInfo(VoucherIds, FromVoucherType, ToVoucherType, IdinvoiceType, NameinvoiceType, IdCurrency);
                //Distinct表体物料的ID，不做去重就会发现查出N个相同的sql
                List<string> idinvs = new List<string>();
                foreach (SaleOrderDetailDTO detail in SaleOrderDto.SaleOrderDetails)
                {
                    if (detail.Idinventory != null && !string.IsNullOrEmpty(detail.Idinventory.ToString()) && !idinvs.Contains(detail.Idinventory.ToString()))
                    {
                        idinvs.Add(detail.Idinventory.ToString());
                    }
                }
                Dictionary<string, List<Ufida.T.MB.DTO.FreeItemEntity>> dicFreeItems = new SCMMBHelper().GetFreeItemsByInventoryIDs(idinvs);

                if (SaleOrderDto != null && SaleOrderDto.SaleOrderDetails != null && SaleOrderDto.SaleOrderDetails.Count > 0)
                {
                    SaleOrderDto.BusinessType = BusinessType.Common;
                    SaleOrderDto.IdbusinessType = "65";
                    IUnitService unitService = ServiceFactory.getService() as IUnitService;
                    Dictionary<string, UnitDTO> dicUnit = new Dictionary<string, UnitDTO>();
                    foreach (SaleOrderDetailDTO orderDetail in SaleOrderDto.SaleOrderDetails)
                    {
                        if (orderDetail.Idinventory != null && !string.IsNullOrEmpty(orderDetail.Idinventory.ToString()))
                        {
                            List<Ufida.T.MB.DTO.UnitEntity> units = new List<Ufida.T.MB.DTO.UnitEntity>();
                            //处理来源源单赋值
                            orderDetail.SetDynamicFieldValue(Ufida.T.SCM.Base.SCMEnum.DynamicScmSourceDetail, null);
                            //处理仓库
                            MBInventory invt = new MBInventory();
                            List<Dictionary<string, string>> dicWareHourse = invt.GetWareHourse();
                            orderDetail.SetDynamicFieldValue("WarehouseSource", dicWareHourse);
                            foreach (InvUnitPriceDTO uit in orderDetail.Inventory.InvUnitPriceDTOs)
                            {
                                if (uit.Unit != null)
                                {
                                    Ufida.T.MB.DTO.UnitEntity u = new Ufida.T.MB.DTO.UnitEntity();
                                    UnitDTO p;
                                    if (dicUnit.ContainsKey(uit.Idunit.ToString()))
                                    {
                                        p = dicUnit[uit.Idunit.ToString()];
                                    }
                                    else
                                    {
                                        p = unitService.FindById(uit.Idunit.ToString());
                                        dicUnit.Add(uit.Idunit.ToString(), p);
                                    }
                                    u.ID = p.ID.ToString();
                                    u.Name = p.Name;
                                    u.ChangeRate = uit.RateOfExchange;
                                    u.ChangeType = p.ChangeType;
                                    u.ChangeType1 = p.ChangeType1;
                                    u.IsMainUnit = p.IsMainUnit;
                                    units.Add(u);
                                }
                            }
                            orderDetail.SetDynamicFieldValue("UnitSource", units);
                            if (dicFreeItems.ContainsKey(orderDetail.Inventory.ID.ToString()))
                            {
                                orderDetail.SetDynamicFieldValue("FreeItems", dicFreeItems[orderDetail.Inventory.ID.ToString()]);
                            }
                            orderDetail.SetDynamicFieldValue("IsBatch", orderDetail.Inventory.IsBatch);
                        }
                    }
                    // The order repair runs only when the order has lines. The delivery branches
                    // always call their repair, which itself returns early when there are no
                    // lines.
                    RepairSaleOrderReturnReason(SaleOrderDto);
                }
                Dictionary<string, object> otherInfo = DataTemplate.GetData("SA03", SaleOrderDto);
                if (otherInfo.ContainsKey("DynamicPropertyKeys"))
                {
                    (otherInfo["DynamicPropertyKeys"] as ArrayList).Add("FromVoucherType");
                    (otherInfo["DynamicPropertyValues"] as ArrayList).Add("SA01");
                }
                vouchersValues["VoucherDto"] = otherInfo;
            }
            else
            {
                // isDistribution widens the set of qualifying source lines and copies Ts and the
                // prepaid and settled amounts from the first source voucher.
                SaleDeliveryDTO dto = GetSaleDeliveryDTOFromReturnSaleDelivery(VoucherIds, IdCurrency, isDistribution);

                //自配送部分签收编辑单据时司机数据异常日志
                if (dto.IdSendPerson == null && dto.SendPerson != null && dto.SendPerson.ID == null)
                {
                    var log = LogManager.GetLogger("自配送部分签收编辑单据");
                    // The try keeps a failure while loading or serializing the stored voucher from
                    // breaking the conversion. Only a fallback warning is logged.
                    try
                    {
                        log.Warn("自配送部分签收编辑单据，司机数据异常，Newdto：" + JsonConvert.SerializeObject(dto));
                        var olddto = (ServiceFactory.getService() as ISaleDeliveryService).FindHeadDTO(VoucherIds[0]);
                        log.Warn("自配送部分签收编辑单据，司机数据异常，olddto：" + JsonConvert.SerializeObject(olddto));
                    }
                    catch
                    {
                        log.Warn("自配送部分签收编辑单据，司机数据异常：查询异常");
                    }
                }

                //Distinct表体物料的ID，不做去重就会发现查出N个相同的sql
                MBInventory invt = new MBInventory();
                List<Dictionary<string, string>> WareHourse = invt.GetWareHourse();
                List<string> idinvs = new List<string>();
                foreach (SaleDeliveryDetailDTO detail in dto.SaleDeliveryDetails)
                {
                    if (!idinvs.Contains(detail.Idinventory.ToString()))
                    {
                        idinvs.Add(detail.Idinventory.ToString());
                    }
                }
                Dictionary<string, List<Ufida.T.MB.DTO.FreeItemEntity>> dicFreeItems = new SCMMBHelper().GetFreeItemsByInventoryIDs(idinvs);

                IUnitService unitService = ServiceFactory.getService() as IUnitService;
                Dictionary<string, UnitDTO> dicUnit = new Dictionary<string, UnitDTO>();

                foreach (SaleDeliveryDetailDTO d in dto.SaleDeliveryDetails)
                {
                    if (d.InventoryLocations != null)
                    {
                        d.InventoryLocations.Clear();
                    }
                    List<Ufida.T.MB.DTO.UnitEntity> units = new List<Ufida.T.MB.DTO.UnitEntity>();
                    d.SetDynamicFieldValue("WarehouseSource", WareHourse);
                    d.SetDynamicFieldValue(SCMEnum.DynamicScmSourceDetail, null);
                    foreach (InvUnitPriceDTO uit in d.Inventory.InvUnitPriceDTOs)
                    {
                        if (uit.Unit != null)
                        {
                            Ufida.T.MB.DTO.UnitEntity u = new Ufida.T.MB.DTO.UnitEntity();
                            UnitDTO p;
                            if (dicUnit.ContainsKey(uit.Idunit.ToString()))
                            {
                                p = dicUnit[uit.Idunit.ToString()];
                            }
                            else
                            {
                                p = unitService.FindById(uit.Idunit.ToString());
                                dicUnit.Add(uit.Idunit.ToString(), p);
                            }
                            u.ID = p.ID.ToString();
                            u.Name = p.Name;
                            u.ChangeRate = uit.RateOfExchange;
                            u.ChangeType = p.ChangeType;
                            u.ChangeType1 = p.ChangeType1;
                            u.IsMainUnit = p.IsMainUnit;
                            units.Add(u);
                        }
                    }
                    d.SetDynamicFieldValue("UnitSource", units);
                    if (dicFreeItems.ContainsKey(d.Inventory.ID.ToString()))
                    {
                        d.SetDynamicFieldValue("FreeItems", dicFreeItems[d.Inventory.ID.ToString()]);
                    }
                    d.SetDynamicFieldValue("IsBatch", d.Inventory.IsBatch);
                }
                RepairSaleDeliveryReturnReason(dto);
                vouchersValues["VoucherDto"] = DataTemplate.GetData("SA04", dto);
            }
            return vouchersValues;
        }
        #endregion


        /// <summary>
        /// 由源单“销售订单”根据客户等信息生成一张发货单DTO
        /// </summary>
        /// <param name="VoucherIds"></param>
        private SaleDeliveryDTO GetSaleDeliveryDTOFromSaleOrder(List<string> VoucherIds, string IdinvoiceType,string idCurrency)
        {
            // Every id is reduced to digits before joining. Aggregate throws on an empty
            // VoucherIds list, so at least one id is required.
            string ids = VoucherIds.Select(id => Regex.Replace(id ?? string.Empty, "[^0-9]", string.Empty)).Aggregate((a, b) => a + "," + b);
            IList<object> list = new List<object>();
            // SQL DISTINCT treats all NULLs as one value, so orders that mix a NULL customer with
            // a real one also give two rows and are rejected.
            string strSql = "select distinct idcustomer from SA_SaleOrder where id in (" + ids + ")";
            DBSession dbSession = DBSessionFactory.getDBSession();
            // All source orders must share one customer and one currency. When transport
            // distribution is on in the logistics edition, they must also share one distribution
            // mode.
            if (dbSession.findTable(strSql).DataTable.Rows.Count > 1)
            {
                throw new Exception("客户不唯一");
            }
            strSql = "select distinct idcurrency from SA_SaleOrder where id in (" + ids + ")";
            if (dbSession.findTable(strSql).DataTable.Rows.Count > 1)
            {
                throw new Exception("币种不唯一");
            }
            //物流版打开且启用透明化配送后，要进行配送方式唯一性校验
            if (SCMOption.IsLMEnable && SCMOption.IsUseTransportDistribution)
            {
                strSql = "select distinct DistributionMode from SA_SaleOrder where id in (" + ids + ")";
                if (dbSession.findTable(strSql).DataTable.Rows.Count > 1)
                {
                    throw new Exception("配送方式不唯一");
                }
            }

            var stringBuilder = new StringBuilder();
            // Only orders whose VoucherState equals Effective.Id are considered.
            stringBuilder.Append(" SaleOrder.VoucherState=" + VoucherState.Effective.Id);

            //非超额生单时 取执行中的销售订单生单
            if (!SCMOption.IsExceedingOrderWhenDelivery())
            {
                stringBuilder.Append(" and " + QuantityUtil.GenerateUnExecuteFinishedSql(typeof(SaleOrderDetailDTO), "ExecutedQuantity", "ExecutedQuantity2"));
            }

            // 加多币种过滤
            if (!string.IsNullOrEmpty(idCurrency))
            {
                // Single quotes in the currency id are doubled, and the value is compared as a
                // quoted literal.
                stringBuilder.Append(" and SaleOrder.idcurrency = '" + idCurrency.Replace("'", "''") + "'");
            }
            // Lines with serial numbers, closed lines, disabled inventory, and lines already
            // referenced by RD records of source type 43 are all excluded.
            stringBuilder.Append(" and (SaleOrderDetailDTO.SNCount = 0 or SaleOrderDetailDTO.SNCount is null)");
            stringBuilder.Append(" and SaleOrderDetailDTO.isclose=0 ");    //判断结案
            stringBuilder.Append(" and Inventory.disabled=0  ");           //判断物料是否停用
            stringBuilder.Append(" and SaleOrderDetailDTO.id not in (select sourceVoucherDetailId from ST_RDRecord_b where idsourcevouchertype= 43 ) ");
            //会员生单
            stringBuilder.Append(string.Format(" and( SaleOrder.IdMember IS NULL OR "
                + "([SaleOrder.Member].expirationdate is null or [SaleOrder.Member].expirationdate>={0}) and ([SaleOrder.Member].effectivedate is null or [SaleOrder.Member].effectivedate<={0})\r\n "
                + "                                                         and [SaleOrder.Member].memberstate='{1}')",
                TPDateTime.ToSQL(SCMDate.GetLoginDate()), "1636"));
            //如果销售退货监控打开，退货不能销售发货
            if (SCMOption.SAProcessSaleDispatchToSaleDelivery())
            {
                // With this option on, a line passes only if its item is a labour-cost item, or if
                // its order has the Return business type with the MoneyOnly return type.
                stringBuilder.Append(string.Format(" and (Inventory.IsLaborCost = 1 or (SaleOrder.idbusinesstype ={0} and SaleOrder.ReturnOrderType={1})) ",
                    SaleDeliveryBusinessType.Return.ID, ReturnOrderType.MoneyOnly.Id));
            }
            //根据单号过滤查询条件
            stringBuilder.Append(" and SaleOrder.id in (" + ids + ")");
            //加入表体权限过滤条件
            string strWhere1 = SCMAuthBP.GetVoucherDetailAuthSql(stringBuilder.ToString(), "SA", "SA03");

            OqlCommand orderOqlCommand = new OqlCommand();
            // SCMAuthBP wraps the whole filter with the SA03 detail-rights condition, and only
            // detail ids are selected.
            orderOqlCommand.WhereOql = " 1=1 and " + strWhere1;
            orderOqlCommand.SelectOql = "SaleOrderDetailDTO.ID";
            NewDTOPersister persister = new NewDTOPersister();
            UFTable retTableInfo = persister.SearchTable(new SaleOrderDetailDTO(), orderOqlCommand);
            // If no detail line survives the filters and the detail data rights, the whole
            // conversion is refused.
            if (retTableInfo == null || retTableInfo.DataTable == null || retTableInfo.DataTable.Rows.Count == 0)
            {
                throw new Exception("当前单据不满足生单条件");
            }
            foreach (DataRow r in retTableInfo.DataTable.Rows)
            {
                // Only the ids of qualifying detail lines reach the convertor, so it converts
                // exactly those lines, not whole orders.
                list.Add(r["ID"].ToString());
            }
            ISaleDeliveryConvertor convertor = SaleDeliveryConvertorFactory.Instance.Create(VoucherType.SaleOrder);
            //根据销售订单列表转换成销售发货单
            SaleDeliveryDTO saleInvoiceDTO = new SaleDeliveryDTO();
            //发票类型
            if (IdinvoiceType == "203")
            {
                // Ids 203, 281 and 210 are built inline with fixed Code and Name values. Any other
                // IdinvoiceType leaves InvoiceType null on the voucher that goes into conversion.
                saleInvoiceDTO.InvoiceType = new EnumItem();
                saleInvoiceDTO.InvoiceType.Id = "203";
                saleInvoiceDTO.InvoiceType.Code = "02";
                saleInvoiceDTO.InvoiceType.Name = "收据";
            }
            else if (IdinvoiceType == "281")
            {
                saleInvoiceDTO.InvoiceType = new EnumItem();
                saleInvoiceDTO.InvoiceType.Id = "281";
                saleInvoiceDTO.InvoiceType.Code = "01";
                saleInvoiceDTO.InvoiceType.Name = "专用发票";
            }
            else if (IdinvoiceType == "210")
            {
                saleInvoiceDTO.InvoiceType = new EnumItem();
                saleInvoiceDTO.InvoiceType.Id = "210";
                saleInvoiceDTO.InvoiceType.Code = "00";
                saleInvoiceDTO.InvoiceType.Name = "普通发票";
            }
            // VoucherDate is today's date, and ConvertFromMobile is set as a field value before
            // conversion, so the convertor receives both on the starting voucher.
            saleInvoiceDTO.VoucherDate = DateTime.Now.Date;
            saleInvoiceDTO.SetFieldValue("ConvertFromMobile", true);
            // The convertor's return value replaces the starting voucher, so anything it sets or
            // resets is what the remaining steps see.
            saleInvoiceDTO = (SaleDeliveryDTO)convertor.ConvertFromDetail(saleInvoiceDTO, list);

            // When this option is "1", lines are re-sorted by inventory code and renumbered from
            // "0000". For example, three lines become 0000, 0001 and 0002.
            var ismuti = SCMOption.GetAccValue("SA", "MobileConvertSaleDeliveryByInventory");
            if (!string.IsNullOrEmpty(ismuti) && ismuti == "1")//物料排序（同库存组织）
            {
                // LINQ OrderBy is stable, so lines with the same inventory code keep their
                // converted order before they are renumbered.
                saleInvoiceDTO.SaleDeliveryDetails = saleInvoiceDTO.SaleDeliveryDetails.OrderBy(a => a.Inventory.Code).ToList();
                int i = 0;
                foreach (var detail in saleInvoiceDTO.SaleDeliveryDetails)
                {
                    detail.Code = (i++).ToString("0000");
                }
            }

            // Warehouse is cleared after conversion, so the header carries no warehouse.
            saleInvoiceDTO.Warehouse = null;

            return saleInvoiceDTO;
        }

        private SaleDeliveryDTO GetSaleDeliveryDTOFromReturnSaleDelivery(List<string> VoucherIds, string IdCurrency, bool isDistribution = false)
        {
            string ids = VoucherIds.Select(id => Regex.Replace(id ?? string.Empty, "[^0-9]", string.Empty)).Aggregate((a, b) => a + "," + b);
            string strSql = "select distinct idcustomer from SA_SaleDelivery where id in (" + ids + ")";

            // The audit requirement for SA04 is read up front. It later decides which rule sets
            // the IsEdit flag.
            var isNeedAudit = (ServiceFactory.getService() as IVoucherTypeService).IsNeedAudit("SA04");
            DBSession dbSession = DBSessionFactory.getDBSession();
            if (dbSession.findTable(strSql).DataTable.Rows.Count > 1)
            {
                throw new Exception("客户不唯一");
            }
            strSql = "select distinct idcurrency from SA_SaleDelivery where id in (" + ids + ")";
            if (dbSession.findTable(strSql).DataTable.Rows.Count > 1)
            {
                throw new Exception("币种不唯一");
            }
            OqlCommand OqlCommand = new OqlCommand();
            //获取 表体 第一步，添加动态权限设置，得到动态权限
            FindSaleDeliveryFactory.GetInstance(VoucherType.SaleDelivery);
            Dictionary<string, object> conditions = new Dictionary<string, object>();
            //拼接sql
            var stringBuilder = new StringBuilder();

            //非实物类不判断退货数量与发货数量 非实物类：收货服务类、发货服务类
            string quantityF = "( ABS(isnull(SaleDeliveryDetailDTO.Quantity,0)) - ABS(IsNull(SaleDeliveryDetailDTO.CounteractQuntity,0)) - ABS(IsNull(SaleDeliveryDetailDTO.ReturnQuntity,0)) ) > 0 ";
            // A line still qualifies while the absolute quantity minus the absolute counteracted
            // and returned quantities is above 0, in either unit. For example, 10 − 3 − 7 = 0
            // excludes the line.
            string quantity2 = "( ABS(isnull(SaleDeliveryDetailDTO.Quantity2,0)) - ABS(IsNull(SaleDeliveryDetailDTO.CounteractQuntity2,0)) - ABS(IsNull(SaleDeliveryDetailDTO.ReturnQuntity2,0)) ) > 0 ";
            // Both quantity tests are passed in, and the returned condition ends the filter built
            // below, so only lines with remaining quantity qualify.
            var sql2 = QuantityUtil.GenerateCommonUnExecuteFinishedSql(typeof(SaleDeliveryDetailDTO), quantityF, quantity2);
            stringBuilder.Append("  Inventory.disabled=0 and ");
            stringBuilder.Append("  Inventory.disabled=0 and ");
            if (!string.IsNullOrEmpty(IdCurrency))
            {
                stringBuilder.Append("  SaleDelivery.idcurrency = '" + IdCurrency.Replace("'", "''") + "' and ");
            }
            // Without distribution, only positive-quantity lines qualify. With distribution, all
            // lines of business type '66' are allowed, along with positive lines of type '65'.
            // Lines with serial numbers are always excluded.
            stringBuilder.Append("  SaleDelivery.id in (" + ids + ") and (SaleDeliveryDetailDTO.SNCount=0 or SaleDeliveryDetailDTO.SNCount is null) " + (isDistribution ? "and (SaleDelivery.idbusinesstype='66' or (SaleDelivery.idbusinesstype='65' and SaleDeliveryDetailDTO.quantity > 0))" : "and SaleDeliveryDetailDTO.quantity > 0") + " and SaleDeliveryDetailDTO.RefundDifferenceFlag=" + RefundDifferenceFlag.Normal.Id + " and " + sql2);

            // The SA04 detail rights are wrapped around the full filter before the search runs.
            string strWhere1 = SCMAuthBP.GetVoucherDetailAuthSql(stringBuilder.ToString(), "SA", "SA04");
            //最终提交的动态权限
            OqlCommand.WhereOql = strWhere1;
            // voucherState is selected together with the line id and comes back in the column
            // SaleDelivery_voucherState, which is read after conversion.
            OqlCommand.SelectOql = "SaleDeliveryDetailDTO.id,SaleDelivery.voucherState";
            NewDTOPersister persister = new NewDTOPersister();
            UFTable retTableInfo = persister.SearchTable(new SaleDeliveryDetailDTO(), OqlCommand);
            IList<object> list = new List<object>();
            if (retTableInfo.DataTable.Rows.Count == 0)
            {
                // With no qualifying line, the business error SA410056 is thrown. The order route
                // raises a plain Exception in the same situation.
                throw new BusinessException("SA410056");
            }
            foreach (DataRow r in retTableInfo.DataTable.Rows)
            {
                list.Add(r["ID"].ToString());
            }
            ISaleDeliveryConvertor convertor = SaleDeliveryConvertorFactory.Instance.Create(VoucherType.SaleDelivery);

            //根据销售发货退货单列表转换成销售发货
            SaleDeliveryDTO saleInvoiceDTO = new SaleDeliveryDTO();
            // isDistribution is passed to the convertor as well, so the conversion itself can
            // differ for distribution.
            saleInvoiceDTO = convertor.ConvertFromDetail(saleInvoiceDTO, list, isDistribution);
            //源单已生效则目标单据为生效状态，否则为未审核
            saleInvoiceDTO.VoucherState = VoucherState.Unaudit;
            // The state is read from the first returned row only. The target becomes Effective
            // when that source state is 189, and stays Unaudit otherwise.
            if (retTableInfo.DataTable.Rows[0]["SaleDelivery_voucherState"].ToString() == "189")
            {
                saleInvoiceDTO.VoucherState = VoucherState.Effective;
            }

            //分销时，SA04允许编辑的条件需要改变
            bool isedit = false;
            ISaleDeliveryService service = ServiceFactory.getService() as ISaleDeliveryService;
            SaleDeliveryDTO orgInv = null;
            // When distribution is used, Ts and the prepaid and settled amounts are taken from the
            // first source voucher, so the client can save against that voucher's current version.
            if (isDistribution && VoucherIds.Count > 0)
            {
                orgInv = service.FindById(VoucherIds[0]) as SaleDeliveryDTO;
                saleInvoiceDTO.Ts = orgInv?.Ts;
                saleInvoiceDTO.OrigPreReceiveAmount = orgInv.OrigPreReceiveAmount;
                saleInvoiceDTO.OrigSettleAmount = orgInv.OrigSettleAmount;
            }
            // If the self-distribution execution check fails, the voucher is treated as executing,
            // which blocks editing when audit is not required.
            try
            {
                if (orgInv?.DistributionMode?.Id == SCMEnum.DistributionMode.SelfDistribution.Id) //司机配送
                {
                    isedit = service.IsExecuting(orgInv);

                }
            }
            catch (Exception)
            {
                isedit = true;
            }
            // && binds tighter than ||. When audit is required, the voucher is editable only in
            // state 181. Without audit, it is editable only when not executing.
            saleInvoiceDTO.SetDynamicFieldValue("IsEdit", isNeedAudit && saleInvoiceDTO.VoucherState.Id == "181" || !isNeedAudit && !isedit);

            // After conversion, VoucherDate is reset to today and the header Warehouse is cleared,
            // so neither is taken from the source.
            saleInvoiceDTO.VoucherDate = DateTime.Now.Date;

            saleInvoiceDTO.Warehouse = null;

            return saleInvoiceDTO;

        }

        /// <summary>
        /// 转换发货单
        /// </summary>
        /// <param name="VoucherIds"></param>
        private SaleDeliveryDetailListEntity ConvertSaleDeliveryFromSaleOrder(List<string> VoucherIds, string IdinvoiceType)
        {
            // An empty currency skips the currency filter in the order route, so orders of any
            // single currency qualify.
            SaleDeliveryDTO saleInvoiceDTO = GetSaleDeliveryDTOFromSaleOrder(VoucherIds, IdinvoiceType,string.Empty);
            var convert = new MBSaleDeliveryForSearch();
            SaleDeliveryDetailListEntity saleDetailInvoice = convert.ConvertFromDTO(saleInvoiceDTO);
            return saleDetailInvoice;
        }

        /// <summary>
        /// 转换发货单根据退货发货单
        /// </summary>
        /// <param name="VoucherIds"></param>
        /// <returns></returns>
        private SaleDeliveryDetailListEntity ConvertSaleDeliveryFromReturnSaleDelivery(List<string> VoucherIds)
        {
            // No currency filter is applied and distribution is off, so only positive-quantity
            // lines qualify.
            SaleDeliveryDTO saleInvoiceDTO = GetSaleDeliveryDTOFromReturnSaleDelivery(VoucherIds, string.Empty);
            var convert = new MBSaleDeliveryForSearch();
            SaleDeliveryDetailListEntity saleDetailInvoice = convert.ConvertFromDTO(saleInvoiceDTO);
            return saleDetailInvoice;
        }

        /// <summary>
        /// 是否所有明细行的序列号数量都不超过1
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        private bool HasAllSingleSN(SaleDeliveryDTO dto)
        {
            // This returns false as soon as any line has more than one serial number. A voucher
            // with no lines returns true.
            int i = 1;
            foreach (SaleDeliveryDetailDTO detail in dto.SaleDeliveryDetails)
            {
                if (detail.SNCount > i)
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// 按指定id读取单据
        /// 根据单据状态决定是否有编辑删除按钮
        /// 根据订单类型决定是否有转订单按钮
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public MBContexDTO FindById(string ID)
        {
            #region 初始化上下文信息
            MBContexDTO dtoexList = new MBContexDTO();
            SaleDeliveryBP baseBP = new SaleDeliveryBP();
            // This dto is replaced two steps later by the out parameter of GetDetailAvailable. The
            // voucher returned to the client is the one GetDetailAvailable produces.
            SaleDeliveryDTO dto = baseBP.FindById(ID);
            IWFAuditService iwfService = ServiceFactory.getService() as IWFAuditService;
            (ServiceFactory.getService() as IVoucherTypeService).IsNeedAudit("SA04");
            MBSaleDeliveryForSearch conver = new MBSaleDeliveryForSearch();
            conver.GetDetailAvailable(ID, out dto);
            // 物流单号
            GetLogisticsVoucherCodeProcessor getLogisticsVoucherCodeProcessor = new GetLogisticsVoucherCodeProcessor();
            // The logistics voucher code is stored as a field value on the dto before it is placed
            // in VoucherDto, so the client receives it with the voucher.
            dto.SetFieldValue("LogisticsVoucherCode", getLogisticsVoucherCodeProcessor.Execute(dto));
            dtoexList.VoucherDto = dto;
            // The delete right is first read from SA04. It is read again from SA17 further down
            // when the business type is "66".
            bool isDelete = com.IsHaveOperatAuth(ctx.UserID, "SA04", "Delete");
            bool iswfinvolved = iwfService.ChecHasInProcess("SA04", dto.ID.ToString());
            bool isAttachmentEdit = false;
            bool isAttachmentRead = false;
            bool AttachmentChange = false;
            // Attachment rights come from SA04 for the common business type and from SA17 for
            // every other type.
            if (dto.IdbusinessType.ToString() == BusinessType.Common.ID.ToString())
            {
                isAttachmentRead = com.IsHaveOperatAuth(ctx.UserID, "SA04", "AttachmentRead");
                isAttachmentEdit = com.IsHaveOperatAuth(ctx.UserID, "SA04", "AttachmentEdit");
                AttachmentChange = com.IsHaveOperatAuth(ctx.UserID, "SA04", "AttachmentChange");
            }
            else
            {
                isAttachmentRead = com.IsHaveOperatAuth(ctx.UserID, "SA17", "AttachmentRead");
                isAttachmentEdit = com.IsHaveOperatAuth(ctx.UserID, "SA17", "AttachmentEdit");
                AttachmentChange = com.IsHaveOperatAuth(ctx.UserID, "SA17", "AttachmentChange");
            }
            // The serial-number check runs once here. A false result later clears the edit, delete
            // and to-order flags, whatever the other checks decided.
            bool allSingleSN = HasAllSingleSN(dto);
            #region 根据单据状态、订单类型、操作权限决定返回按钮
            // States 181 and 1647 are treated as not yet audited and are editable unless a
            // workflow holds the voucher. Other states are editable only when HasAudit reports
            // false.
            if (dto.VoucherState.Id.ToString().ToUpper().Equals("181", StringComparison.OrdinalIgnoreCase) || dto.VoucherState.Id.ToString().ToUpper().Equals("1647", StringComparison.OrdinalIgnoreCase))
            {
                //未审核单据
                dtoexList.IsEdit = true;
                if (iswfinvolved)
                {
                    dtoexList.IsEdit = false;
                }
            }
            else
            {
                //已审核单据
                SaleDeliveryBP SADelBP = new SaleDeliveryBP();
                dtoexList.IsEdit = false;
                // In other states the voucher stays read-only when HasAudit reports true.
                // Otherwise it becomes editable unless a workflow holds it.
                if (!SADelBP.HasAudit(dto))
                {
                    try
                    {
                        dtoexList.IsEdit = true;
                        if (iswfinvolved)
                        {
                            dtoexList.IsEdit = false;
                        }
                    }
                    catch
                    {
                        dtoexList.IsEdit = false;
                    }
                }
            }
            //是否有删除操作
            dtoexList.IsDelete = false;
            // For business type 66, the delete right is read from SA17 instead of SA04.
            if (dto.IdbusinessType.ToString() == "66")
            {
                isDelete = SCMAuth.HaveFucAuth("SA17", "Delete");
            }

            //附件数量
            IAttachmentService attachmentService = ServiceFactory.getService() as IAttachmentService;
            string vchSchemeID = "SaleDelivery";
            // Vouchers created before the system went into use keep their attachments under a
            // different scheme id.
            if (dto.IsBeforeSystemInuse)
            {
                vchSchemeID = "OrigSaleDelivery";
            }
            // The attachment count is stored as a field on the dto, so it travels to the client
            // inside VoucherDto.
            int count = attachmentService.GetVchAttCount(vchSchemeID, dto.ID.ToString());
            ((DTO)dto).SetFieldValue("AttachmentCount", count);
            
            if (isDelete)
            {
                //是否被流程引入
                bool iswfinvolved2 = iwfService.ChecHasInProcess("SA04", dto.ID.ToString());
                SaleDeliveryBP SADelBP = new SaleDeliveryBP();
                // Delete is offered only when no workflow holds the voucher. In state 189 it also
                // needs HasAudit to be false, and in any other state it is offered directly.
                if (!iswfinvolved2)
                {
                    if (dto.VoucherState.Id.ToString().ToUpper().Equals("189", StringComparison.OrdinalIgnoreCase))
                    {
                        if (SADelBP.HasAudit(dto))
                        {

                        }
                        else
                        {
                            dtoexList.IsDelete = true;
                        }
                    }
                    else
                    {
                        dtoexList.IsDelete = true;
                    }
                }
            }
            #endregion

            //构建过滤条件，如果存在业务对象是销售发货单，则可以转订单
            dtoexList.IsToOrder = false;
            // Converting to an order is offered only for state 189, and only when at least one
            // line without serial numbers passes the delivery search filters.
            if (dto.ID != null && dto.VoucherState.Id.Equals("189"))
            {
                IFindSaleDelivery swhereCreator = FindSaleDeliveryFactory.GetInstance(VoucherType.SaleDelivery);
                Dictionary<string, object> conditionsF = new Dictionary<string, object>();
                StringBuilder OqlCommandBuilder = new StringBuilder();
                OqlCommandBuilder.Append(" 1=1 ");
                string memberCondition = string.Format(" and ( SaleDelivery.IdMember IS NULL OR (SaleDelivery.Member.expirationdate is null or SaleDelivery.Member.expirationdate>={0}) and (SaleDelivery.Member.effectivedate is null or SaleDelivery.Member.effectivedate <={0})\r\n "
                + " and SaleDelivery.Member.memberstate={1})", TPDateTime.ToSQL(SCMDate.GetLoginDate()), "1636");
                OqlCommandBuilder.Append(memberCondition);
                // GetFindCondition receives an empty conditions dictionary, so it supplies only
                // the default delivery search filter.
                string whereSN = swhereCreator.GetFindCondition(conditionsF);
                OqlCommandBuilder.Append(" and " + whereSN);
                OqlCommandBuilder.Append(" and (SaleDeliveryDetailDTO.SNCount = 0 or SaleDeliveryDetailDTO.SNCount is null)");
                // The count covers the detail lines of this one voucher. A single qualifying line
                // is enough to offer conversion.
                OqlCommandBuilder.Append(" and SaleDelivery.id=" + dto.ID.ToString());

                NewDTOPersister persister = new NewDTOPersister();
                if (persister.GetCount(new SaleDeliveryDetailDTO(), OqlCommandBuilder.ToString()) > 0)
                {
                    dtoexList.IsToOrder = true;
                }
            }

            //分期收款不能从这里操作
            if (dto.ReciveType != null && dto.ReciveType.Id == SaleReciveType.Installment.Id)
            {
                // Installment receipts disable every action, and this overrides the results
                // computed above.
                dtoexList.IsEdit = false;
                dtoexList.IsDelete = false;
                dtoexList.IsToOrder = false;
            }

            if (!allSingleSN)
            {
                dtoexList.IsEdit = false;
                dtoexList.IsDelete = false;
                dtoexList.IsToOrder = false;
            }

            #endregion

            #region 构建表体展示内容

            #region 存货图片展示处理

            // Images are fetched only when the Inventory_ImageFile column is configured to show on
            // the detail table.
            bool bIsShow = MBCommon.MBVoucherTableColumnIsShow("SaleDelivery", "SaleDeliveryDetails", "Inventory_ImageFile");//是否按配置的单列展示
            Dictionary<string, IList<InventoryImageEntity>> dicInvImageList = null;
            if (bIsShow)
            {
                Dictionary<string, string> invImageDic = new Dictionary<string, string>();
                // One image file is collected per inventory id. When several lines share an item,
                // the first line's file is kept.
                dto.SaleDeliveryDetails.Where(t => t.Idinventory != null && t.Inventory != null && !string.IsNullOrEmpty(t.Inventory.ImageFile)).ForEach(t =>
                {
                    if (!invImageDic.ContainsKey(t.Idinventory.ToString()))
                    {
                        invImageDic.Add(t.Idinventory.ToString(), t.Inventory.ImageFile);
                    }
                });
                IMBAAInventory _MBAAInventoryService = ServiceFactory.getService() as IMBAAInventory;
                dicInvImageList = _MBAAInventoryService.GetInventoryImageList(invImageDic);
            }
            #endregion
            //Distinct表体物料的ID，不做去重就会发现查出N个相同的sql

            MBInventory invt = new MBInventory();
            List<Dictionary<string, string>> WareHourse = invt.GetWareHourse();
            List<string> idinvs = new List<string>();
            foreach (SaleDeliveryDetailDTO detail in dto.SaleDeliveryDetails)
            {
                if (!idinvs.Contains(detail.Idinventory.ToString()))
                {
                    idinvs.Add(detail.Idinventory.ToString());
                }
            }
            Dictionary<string, List<Ufida.T.MB.DTO.FreeItemEntity>> dicFreeItems = new SCMMBHelper().GetFreeItemsByInventoryIDs(idinvs);

            IUnitService unitService = ServiceFactory.getService() as IUnitService;
            Dictionary<string, UnitDTO> dicUnit = new Dictionary<string, UnitDTO>();
            // Breaking the detail→header back reference happens before the lines are returned.
            foreach (SaleDeliveryDetailDTO detail in dto.SaleDeliveryDetails)
            {
                detail.SaleDelivery = null;
                detail.SetDynamicFieldValue("WarehouseSource", WareHourse);
                List<Ufida.T.MB.DTO.UnitEntity> units = new List<Ufida.T.MB.DTO.UnitEntity>();
                #region 处理序列号账
                //销售发货序列号
                if (!string.IsNullOrEmpty(detail.SerialNumbers))
                {
                    SnAccountDTO SNAccountDTO = new SnAccountDTO();
                    // Serial numbers are loaded from the serial-number service by voucher type and
                    // line id. Only the presence of SerialNumbers is checked.
                    List<SnAccountDetailDTO> SnDetails = (ServiceFactory.getService() as ISerialNumber).GetSnList(VoucherType.SaleDelivery.ID.ToString(), detail.ID.ToString());
                    //赋值控制序列查询的参数
                    if (SnDetails != null && SnDetails.Count > 1)
                    {
                        //打开参数控制自动选出第一条
                        if (SCMOption.GetAccValue("SA", "IsGetMuliSerialNumber") == "1")
                        {
                            // With several serials, the list is attached only when
                            // IsGetMuliSerialNumber is "1". With one serial, none or a null list,
                            // it is always attached.
                            SNAccountDTO.SnAccountDetails = SnDetails;
                            detail.SNObject = SNAccountDTO;
                        }
                    }
                    else
                    {
                        SNAccountDTO.SnAccountDetails = SnDetails;
                        detail.SNObject = SNAccountDTO;
                    }
                }
                #endregion

                #region 计划退货比例
                // The return ratio is rounded to 4 places and taken as an absolute value. For
                // example, 3 returned out of −120 sold gives 0.025. It is skipped when the sale
                // count is null or 0.
                if (detail.Inventory.SaleCount != null)
                {
                    if (detail.Inventory.SaleCount.Value != 0)
                    {
                        if (detail.Inventory.SaleReturnCount != null)
                        {
                            detail.Inventory.SaleReturnPercentRate = Math.Abs(decimal.Round(detail.Inventory.SaleReturnCount.Value / detail.Inventory.SaleCount.Value, 4));
                        }
                    }
                }
                #endregion


                foreach (InvUnitPriceDTO uit in detail.Inventory.InvUnitPriceDTOs)
                {
                    if (uit.Unit != null)
                    {
                        Ufida.T.MB.DTO.UnitEntity u = new Ufida.T.MB.DTO.UnitEntity();
                        UnitDTO p;
                        // Units are cached by id across all lines, so each unit is loaded at most
                        // once for each call.
                        if (dicUnit.ContainsKey(uit.Idunit.ToString()))
                        {
                            p = dicUnit[uit.Idunit.ToString()];
                        }
                        else
                        {
                            p = unitService.FindById(uit.Idunit.ToString());
                            dicUnit.Add(uit.Idunit.ToString(), p);
                        }
                        u.ID = p.ID.ToString();
                        u.Name = p.Name;
                        u.ChangeRate = uit.RateOfExchange;
                        u.ChangeType = p.ChangeType;
                        u.ChangeType1 = p.ChangeType1;
                        u.IsMainUnit = p.IsMainUnit;
                        units.Add(u);
                    }
                }
                detail.SetDynamicFieldValue("UnitSource", units);
                if (dicFreeItems.ContainsKey(detail.Inventory.ID.ToString()))
                {
                    detail.SetDynamicFieldValue("FreeItems", dicFreeItems[detail.Inventory.ID.ToString()]);
                }
                detail.SetDynamicFieldValue("IsBatch", detail.Inventory.IsBatch);
                //处理图片
                if (dicInvImageList != null && detail.Inventory != null && detail.Inventory.ID != null && dicInvImageList.ContainsKey(detail.Inventory.ID.ToString()))
                {
                    // The image lists are keyed by inventory id, so every line of the same item
                    // receives the same list.
                    detail.SetDynamicFieldValue("InventoryImageList", dicInvImageList[detail.Inventory.ID.ToString()]);
                }
            }
            #endregion
            //附件权限
            dtoexList.AttachmentEdit = false;
            // The read right governs everything. Without it neither reading nor editing is
            // allowed. The edit right applies in states 181 and 1647, and the change right applies
            // in state 189.
            if (isAttachmentRead)
            {
                dtoexList.AttachmentRead = true;
                if (isAttachmentEdit)
                {
                    if (dto.VoucherState.Id.ToString().ToUpper().Equals("181", StringComparison.OrdinalIgnoreCase) || dto.VoucherState.Id.ToString().ToUpper().Equals("1647", StringComparison.OrdinalIgnoreCase))
                    {
                        dtoexList.AttachmentEdit = true;
                    }
                }
                if (AttachmentChange)
                {
                    if (dto.VoucherState.Id.ToString().ToUpper().Equals("189", StringComparison.OrdinalIgnoreCase))
                    {
                        dtoexList.AttachmentEdit = true;
                    }
                }
            }
            else
            {
                dtoexList.AttachmentRead = false;
                dtoexList.AttachmentEdit = false;
            }


            return dtoexList;
        }

        /// <summary>
        /// 还原未完成编辑的DTO
        /// </summary>
        /// <param name="saleDeliveryDTO"></param>
        public DTO ResolveDraft(DTO saleDeliveryDTO)
        {
            #region 构建表体展示内容

            // The incoming DTO must be a SaleDeliveryDTO. Otherwise the cast yields null and the
            // first loop throws.
            SaleDeliveryDTO saleInvoiceDTO = saleDeliveryDTO as SaleDeliveryDTO;

            //Distinct表体物料的ID，不做去重就会发现查出N个相同的sql

            MBInventory invt = new MBInventory();
            List<Dictionary<string, string>> WareHourse = invt.GetWareHourse();
            List<string> idinvs = new List<string>();
            foreach (SaleDeliveryDetailDTO detail in saleInvoiceDTO.SaleDeliveryDetails)
            {
                // Unlike FindById, lines without inventory are allowed here and are simply left
                // out of the free-item lookup.
                if (detail.Idinventory != null && !idinvs.Contains(detail.Idinventory.ToString()))
                {
                    idinvs.Add(detail.Idinventory.ToString());
                }
            }

            // With no inventory on any line, the draft is returned untouched, and no source lists
            // are attached.
            if (idinvs.Count == 0)
                return saleDeliveryDTO;
            Dictionary<string, List<Ufida.T.MB.DTO.FreeItemEntity>> dicFreeItems = new SCMMBHelper().GetFreeItemsByInventoryIDs(idinvs);

            IUnitService unitService = ServiceFactory.getService() as IUnitService;
            Dictionary<string, UnitDTO> dicUnit = new Dictionary<string, UnitDTO>();
            foreach (SaleDeliveryDetailDTO detail in saleInvoiceDTO.SaleDeliveryDetails)
            {
                // Each line's back reference is cleared and WarehouseSource is set, even on lines
                // that have no inventory.
                detail.SaleDelivery = null;
                detail.SetDynamicFieldValue("WarehouseSource", WareHourse);
                List<Ufida.T.MB.DTO.UnitEntity> units = new List<Ufida.T.MB.DTO.UnitEntity>();
                // UnitSource, FreeItems and IsBatch are set only on lines whose inventory and
                // price list are both loaded.
                if (detail.Inventory != null && detail.Inventory.InvUnitPriceDTOs != null)
                {
                    foreach (InvUnitPriceDTO uit in detail.Inventory.InvUnitPriceDTOs)
                    {
                        if (uit.Unit != null)
                        {
                            Ufida.T.MB.DTO.UnitEntity u = new Ufida.T.MB.DTO.UnitEntity();
                            UnitDTO p;
                            if (dicUnit.ContainsKey(uit.Idunit.ToString()))
                            {
                                p = dicUnit[uit.Idunit.ToString()];
                            }
                            else
                            {
                                p = unitService.FindById(uit.Idunit.ToString());
                                dicUnit.Add(uit.Idunit.ToString(), p);
                            }
                            u.ID = p.ID.ToString();
                            u.Name = p.Name;
                            u.ChangeRate = uit.RateOfExchange;
                            u.ChangeType = p.ChangeType;
                            u.ChangeType1 = p.ChangeType1;
                            u.IsMainUnit = p.IsMainUnit;
                            units.Add(u);
                        }
                    }
                    detail.SetDynamicFieldValue("UnitSource", units);
                    if (dicFreeItems.ContainsKey(detail.Inventory.ID.ToString()))
                    {
                        detail.SetDynamicFieldValue("FreeItems", dicFreeItems[detail.Inventory.ID.ToString()]);
                    }
                    detail.SetDynamicFieldValue("IsBatch", detail.Inventory.IsBatch);
                }
            }

            #endregion
            // The same object that came in is returned, now carrying the dynamic source fields.
            return saleInvoiceDTO;
        }

        #region 删除单据
        /// <summary>
        /// 删除销售发货单，如果单据已审核则提示已审核，如果关联了流程单据则提示已存在于流程中
        /// </summary>
        /// <param name="ID"></param>
        public void Delete(string ID, string Ts)
        {
            #region ID为空
            // An empty ID and an empty Ts are rejected, and so is a voucher still in a workflow.
            // All three checks run before anything is loaded.
            if (string.IsNullOrEmpty(ID))
            {
                throw new BusinessException("SA00222");
            }
            if (string.IsNullOrEmpty(Ts))
            {
                throw new Exception("Ts is null");
            }

            //存在流程单据
            if ((ServiceFactory.getService() as IWFAuditService).ChecHasInProcess("SA04", ID))
            {
                throw new BusinessException("WF_DeleteError");
            }
            #endregion
            SaleDeliveryBP deliveryBP = new SaleDeliveryBP();
            SaleDeliveryDTO saleInvoiceDTO = deliveryBP.FindById(ID);
            // The client's Ts replaces the loaded one, so the delete is checked against the
            // version the client last saw.
            saleInvoiceDTO.Ts = Ts;
            //得到须发送消息的消息规则列表
            var voucherMessageRule = ServiceFactory.getService() as IVoucherMessageRule;
            string errorMessage = string.Empty;

            // The message check must run before the delete, while the voucher still exists. Its
            // error is sent only after the delete succeeds.
            voucherMessageRule.CheckBeforeSendMessage(saleInvoiceDTO.ID.ToString(), saleInvoiceDTO.AliName, saleInvoiceDTO.Code, out errorMessage);
            // deliveryBP.Delete performs the removal. If it throws, the exception propagates and
            // no third-party message or notification is sent.
            deliveryBP.Delete(saleInvoiceDTO);
            // The notification uses SendState.Delete and the voucher as it was loaded, with the
            // client's Ts.
            voucherMessageRule.SendMessageToThirdAsync("SA04", SendState.Delete, saleInvoiceDTO);

            if (!string.IsNullOrWhiteSpace(errorMessage))
            {
                // SendMsg runs only when CheckBeforeSendMessage produced a message before the
                // delete.
                deliveryBP.SendMsg(saleInvoiceDTO, "delete", errorMessage);
            }
        }
        #endregion

        /// <summary>
        /// 根据序列号条码扫描生成单据明细
        /// </summary>
        /// <param name="Param"></param>
        /// <returns></returns>
        public Dictionary<string, object> FindBySNCode(Dictionary<string, string> Param)
        {
            int hbnumber = -1;
            // Param must contain both "snCode" and "idbusinesstype". The dictionary indexer throws
            // KeyNotFoundException when either key is missing.
            string code = Param["snCode"];
            var idBusinessType = Param["idbusinesstype"];

            IDataTemplateService DataTemplate = ServiceFactory.getService() as IDataTemplateService;
            IInventoryService inventoryService = ServiceFactory.getService() as IInventoryService;
            ISerialNumber snService = ServiceFactory.getService() as ISerialNumber;
            List<string> codes = new List<string>();
            // A single scanned code is searched, but several serial accounts can match it, and
            // each match becomes its own new line.
            codes.Add(code);
            SnAccountDTO param = new SnAccountDTO();
            // Business type 65 looks for serial numbers in stock, and any other type looks for
            // ones out of stock. Split parents are excluded, while their split children are kept.
            if (idBusinessType == "65")
            {
                param.SetDynamicFieldValue("where", "StockStatus='" + SCMEnum.STSerialNumber.InStock.Id + "' AND (IsSplit = 0 OR (IsSplit = 1 AND ParentId IS NOT NULL)) ");
            }
            else
            {
                param.SetDynamicFieldValue("where", "StockStatus='" + SCMEnum.STSerialNumber.OutStock.Id + "' AND (IsSplit = 0 OR (IsSplit = 1 AND ParentId IS NOT NULL)) ");
            }

            IList<SnAccountDetailDTO> snsincondition = snService.GetSnAccountDTOBySNCode(codes, param);
            // If no serial number matches the scan, null is returned.
            if (snsincondition == null || snsincondition.Count == 0)
            {
                return null;
            }

            SaleDeliveryDTO dto = new SaleDeliveryDTO();
            dto.SaleDeliveryDetails = new List<SaleDeliveryDetailDTO>();
            foreach (SnAccountDetailDTO item in snsincondition)
            {
                SaleDeliveryDetailDTO detail = new SaleDeliveryDetailDTO();
                // Each line is marked New. It copies the warehouse, inventory, units, memo,
                // project and receiving-voucher links from its serial account.
                detail.Status = Ufida.T.EAP.Domains.DTOStatus.New;
                detail.Warehouse = item.Warehouse;
                detail.Idwarehouse = item.IdWarehouse;
                detail.Idinventory = item.IdInventory;
                detail.Inventory = item.Inventory;
                detail.Unit = item.Unit;
                detail.Unit2 = item.Unit2;
                detail.Idunit = item.IdUnit;
                detail.Idunit2 = item.IdUnit2;
                detail.DetailMemo = item.Memo;
                detail.Project = item.Project;
                detail.Idproject = item.IdProject;
                detail.ReceiveVoucherCode = item.ReceiveVoucherCode;
                detail.ReceiveVoucherDetailId = item.ReceiveVoucherDetailID;
                detail.ReceiveVoucherId = item.ReceiveVoucherID;
                SetInventoryLocation(detail, item.InvLocation);
                // A multi-unit item has its rate set to 0 before the serial details are applied.
                // If the rate is still 0 afterwards, it is reset to null.
                if (detail.Inventory != null && !detail.Inventory.IsSingleUnit)
                {
                    detail.UnitExchangeRate = 0;
                }
                // The item's price list is loaded so that ResolveDraft can build UnitSource. A
                // line whose serial account carries no Inventory throws here.
                detail.Inventory.InvUnitPriceDTOs = inventoryService.FindUnitPriceDTOs("idinventory=" + detail.Idinventory.ToString()).Cast<InvUnitPriceDTO>().ToList();
                List<SnAccountDetailDTO> temp = new List<SnAccountDetailDTO>();
                temp.Add(item);
                SnAccountDTO sp = new SnAccountDTO();
                sp.SnAccountDetails = temp;
                // The line is filled from this single serial, and its SNObject holds the same
                // one-item list.
                SCMSerialNumber.SetSnDetailListToVoucherDetail(detail, temp);
                if (detail.UnitExchangeRate == 0)
                {
                    detail.UnitExchangeRate = null;
                }
                detail.SNObject = sp;

                // For business type 66, positive quantities are negated through hbnumber −1. For
                // example, 2 becomes −2.
                if (idBusinessType == "66")
                {
                    if (detail.Quantity > 0)
                    {
                        detail.Quantity = detail.Quantity * hbnumber;
                    }
                }
                dto.SaleDeliveryDetails.Add(detail);

            }
            // ResolveDraft adds warehouse, unit, free-item and batch lists to the lines. If no
            // line has inventory, it returns dto unchanged.
            dto = ResolveDraft(dto) as SaleDeliveryDTO;

            return DataTemplate.GetData("SA04", dto);
        }

        /// <summary>
        /// 设置物料明细库位信息
        /// </summary>
        /// <param name="detail"></param>
        /// <param name="locationDTO"></param>
        private void SetInventoryLocation(SaleDeliveryDetailDTO detail, InvLocationDTO locationDTO)
        {
            if (locationDTO == null)
            {
                return;
            }
            if (detail.InventoryLocations == null)
            {
                detail.InventoryLocations = new List<InventoryLocationDTO>();
            }
            InventoryLocationDTO tdto = new InventoryLocationDTO();
            tdto.Status = Ufida.T.EAP.Domains.DTOStatus.New;
            tdto.Quantity = detail.Quantity;
            tdto.Quantity2 = detail.Quantity2;
            tdto.Unit = detail.Unit;
            tdto.Idunit = detail.Idunit;
            tdto.Unit2 = detail.Unit2;
            tdto.Idunit2 = detail.Idunit2;
            // UnitExchangeRate on the location row comes from the line's ChangeRate, not from its
            // UnitExchangeRate.
            tdto.UnitExchangeRate = detail.ChangeRate;
            tdto.InvLocation = locationDTO;
            tdto.IdinvLocation = locationDTO.ID;
            // The location row uses the location's id as its own ID, and it copies the detail's
            // quantities from the moment it is added.
            tdto.ID = locationDTO.ID;
            tdto.IdsaleDeliveryDetailDTO = detail.ID;
            detail.InventoryLocations.Add(tdto);
            // "locationdetails" is recorded in ChangedProperty, and the location name is copied to
            // the line's InventoryLocation text.
            detail.ChangedProperty.Add("locationdetails");
            detail.InventoryLocation = locationDTO.Name;
        }

        private void RepairSaleDeliveryReturnReason(SaleDeliveryDTO dto)
        {
            // Return reasons are filled in only for self-distribution vouchers. The ones filled in
            // are those that carry an id but lack a name or code, and each id is looked up once.
            if(dto?.DistributionMode == null || dto.DistributionMode.Id != SCMEnum.DistributionMode.SelfDistribution.Id)
            {
                return;
            }
            if(dto.SaleDeliveryDetails == null || dto.SaleDeliveryDetails.Count < 1)
            {
                return;
            }
            Dictionary<string, EnumItem> dic = new Dictionary<string, EnumItem>();
            foreach (var item in dto.SaleDeliveryDetails)
            {
                if (item.ReturnReason != null && !string.IsNullOrEmpty(item.ReturnReason.Id))
                {
                    if (string.IsNullOrEmpty(item.ReturnReason.Name) || string.IsNullOrEmpty(item.ReturnReason.Code))
                    {
                        if (dic.ContainsKey(item.ReturnReason.Id))
                        {
                            // A repeated id reuses the same EnumItem instance, so several lines
                            // can share one object.
                            item.ReturnReason = dic[item.ReturnReason.Id];
                            continue;
                        }
                        else
                        {
                            // Whatever GetEnumValue returns for the id is cached and assigned,
                            // null included.
                            var temp = SCMEnum.GetEnumValue(item.ReturnReason.Id);
                            dic.Add(item.ReturnReason.Id, temp);
                            item.ReturnReason = temp;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This is the same repair as RepairSaleDeliveryReturnReason, applied to sales order lines.
        /// </summary>
        private void RepairSaleOrderReturnReason(SaleOrderDTO dto)
        {
            if (dto?.DistributionMode == null || dto.DistributionMode.Id != SCMEnum.DistributionMode.SelfDistribution.Id)
            {
                return;
            }
            if (dto.SaleOrderDetails == null || dto.SaleOrderDetails.Count < 1)
            {
                return;
            }
            Dictionary<string, EnumItem> dic = new Dictionary<string, EnumItem>();
            foreach (var item in dto.SaleOrderDetails)
            {
                if (item.ReturnReason != null && !string.IsNullOrEmpty(item.ReturnReason.Id))
                {
                    if (string.IsNullOrEmpty(item.ReturnReason.Name) || string.IsNullOrEmpty(item.ReturnReason.Code))
                    {
                        if (dic.ContainsKey(item.ReturnReason.Id))
                        {
                            item.ReturnReason = dic[item.ReturnReason.Id];
                            continue;
                        }
                        else
                        {
                            var temp = SCMEnum.GetEnumValue(item.ReturnReason.Id);
                            dic.Add(item.ReturnReason.Id, temp);
                            item.ReturnReason = temp;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 查询历史价格
        /// </summary>
        /// <param name="idCustomer">客户</param>
        /// <param name="idInventory">物料</param>
        /// <param name="idUnit">单位</param>
        /// <param name="withTax">是否含税</param>
        /// <returns>历史价格</returns>
        public UFTable FindHistoryPrice(string idCustomer, string idInventory, string idUnit, bool withTax)
        {
            string sCustomer = idCustomer;
            string sInventory = idInventory;
            // The marketing organ always comes from the current system context, never from the
            // caller.
            string sMarketingOrgan = SCMSystem.GetCurrentMarketingOrgan().ID.ToString();
            string sUnit = idUnit;
            // Quotes are doubled because these values are put inside single-quoted SQL literals
            // below.
            if (sCustomer != null)
            {
                sCustomer = sCustomer.Replace("'", "''");
            }

            if (sInventory != null)
            {
                sInventory = sInventory.Replace("'", "''");
            }

            if (sMarketingOrgan != null)
            {
                sMarketingOrgan = sMarketingOrgan.Replace("'", "''");
            }

            if (sUnit != null)
            {
                sUnit = sUnit.Replace("'", "''");
            }

            //返回单价的结果查询
            #region 构建查询条件
            bool bWithTax = false;
            if (withTax == true)
            {
                bWithTax = true;
            }

            // The accounting mode is read from SCMOption here, not from the isDeliveryAccount
            // field set in the constructor.
            bool bIsDelivery = SCMOption.IsAccountBySaleDelivery();
            string sNative = String.Empty;
            if (bIsDelivery)
            {
                // sNative is the header alias, and with "DetailDTO" appended it is also the line
                // alias, for example SaleDelivery and SaleDeliveryDetailDTO.
                sNative = "SaleDelivery";
            }
            else
            {
                sNative = "SaleInvoice";
            }
            List<string> condition1 = new List<string>();
            List<string> condition2 = new List<string>();
            if (!string.IsNullOrEmpty(sCustomer))
            {
                // A missing customer adds no customer condition, so history from all customers is
                // searched.
                condition1.Add(sNative + ".Idcustomer = '" + sCustomer + "'");
            }
            //如果物料为空，则返回空列表
            if (!string.IsNullOrEmpty(sInventory))
            {
                condition1.Add(sNative + "DetailDTO.Idinventory = '" + sInventory + "'");
                condition2.Add("InventoryPriceDTO.Idinventory = '" + sInventory + "'");
            }
            else
            {
                // A missing inventory or unit is matched as '0', so the search returns no rows
                // instead of every price.
                condition1.Add(sNative + "DetailDTO.Idinventory = '0'");
                condition2.Add("InventoryPriceDTO.Idinventory = '0'");
            }
            if (!string.IsNullOrEmpty(sUnit))
            {
                condition1.Add(sNative + "DetailDTO.Idunit = '" + sUnit + "'");
                condition2.Add("InventoryPriceDTO.Idunit = '" + sUnit + "'");
            }
            else
            {
                condition1.Add(sNative + "DetailDTO.Idunit = '0'");
                condition2.Add("InventoryPriceDTO.Idunit = '0'");
            }
            if (sMarketingOrgan != null)
            {
                // Price tracing is only required when the marketing organ id is "1".
                if (sMarketingOrgan.ToUpper() == "1")
                {
                    condition1.Add(sNative + ".IsPriceTrace = 1");
                }
                // Only the voucher history (condition1) is limited by organ. The price-list part
                // (condition2) gets no organ condition.
                condition1.Add(sNative + ".IdmarketingOrgan ='" + sMarketingOrgan + "'");
            }
            #endregion

            UFTable[] FindHistoryPriceRet = null;
            SaleDeliveryBP SADeliveryBP = new SaleDeliveryBP();
            SaleInvoiceBP SAInvoiceBP = new SaleInvoiceBP();
            if (bIsDelivery)
            {
                // The two condition sets are joined with "+", and FindHistoryPrice is expected to
                // split them there. Only the first result table is returned.
                FindHistoryPriceRet = SADeliveryBP.FindHistoryPrice(string.Join(" And ", condition1.ToArray()) + "+" + string.Join(" And ", condition2.ToArray()), bWithTax);
            }
            else
            {
                FindHistoryPriceRet = SAInvoiceBP.FindHistoryPrice(string.Join(" And ", condition1.ToArray()) + "+" + string.Join(" And ", condition2.ToArray()), bWithTax);
            }


            return FindHistoryPriceRet[0];
        }

        /// <summary>
        /// 单据类型更改后数据重新分配
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public Dictionary<string, decimal> InvoiceTypeChangeData(SaleDeliveryDTO dto)
        {
            //刷新客户税率
            IPartnerService partService = ServiceFactory.getService() as IPartnerService;
            // The customer is reloaded so that its tax rate can stand in when an item has none.
            dto.Customer = partService.FindByIdNoAuth(dto.Idcustomer);
            IInventoryService inventoryService = ServiceFactory.getService() as IInventoryService;
            Dictionary<string, decimal> idsMap = new Dictionary<string, decimal>();
            foreach (SaleDeliveryDetailDTO detail in dto.SaleDeliveryDetails)
            {
                // When the inventory is not found, taxRate stays null and the line gets 0, even if
                // the customer has a rate.
                var tempInv = inventoryService.FindByIdWithoutRevise(detail.Idinventory);
                EnumItem taxRate = null;
                if (tempInv != null)
                {
                    //默认使用物料的
                    taxRate = tempInv.TaxRate;
                    //如果物料没有则使用客户主档的
                    if (taxRate == null && dto.Customer != null)
                        taxRate = dto.Customer.TaxRate;
                }
                // The inventory tax rate is used first, then the customer's. Its name is a
                // percentage, so "13" gives 0.13. Receipts (code "02") always get 0.
                if (taxRate == null)
                    detail.TaxRate = 0.00M;
                else
                    detail.TaxRate = decimal.Parse(taxRate.Name) / 100;
                //收据是没有税的，税率应该为0
                if (dto.InvoiceType != null && dto.InvoiceType.Code == "02")
                {
                    detail.TaxRate = 0.00M;
                }
                // Every line must carry a Uuid field, because a missing one makes ToString throw.
                string uuid = detail.GetFieldValue("Uuid").ToString();
                // Each line must carry a unique Uuid, because a duplicate makes Add throw.
                idsMap.Add(uuid, detail.TaxRate.Value);
            }
            // The map is keyed by line Uuid, for example {"a1": 0.13}, so the client can update
            // each line's rate.
            return idsMap;
        }

        /// <summary>
        /// 获取移动端销售界面弹出搜索框客户的物料信息
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public Dictionary<string, List<string>> GetCustomerInventoryInfo(SaleDeliveryDTO dto)
        {
            // The result maps a line Uuid to the matched code and name. Lines with no match are
            // absent, and the result is empty without a customer.
            Dictionary<string, List<string>> result = new Dictionary<string, List<string>>();
            //客户必输项
            if (dto.Idcustomer == null)
                return result;
            string idCustomer = dto.Idcustomer.ToString();
            IList<string> idsInvIds = new List<string>();
            IList<string> idsunitIds = new List<string>();
            Dictionary<string, string> zzDic = new Dictionary<string, string>();
            foreach (SaleDeliveryDetailDTO detail in dto.SaleDeliveryDetails)
            {
                if (detail.Idinventory != null)
                    idsInvIds.Add(detail.Idinventory.ToString());
                if (detail.Idunit != null)
                    idsunitIds.Add(detail.Idunit.ToString());
                //map 中放置返回数据的uuid
                string uuid = detail.GetFieldValue("Uuid").ToString();
                // Lines with both an inventory and a unit are keyed as "inventory,unit", for
                // example "12,3", and a repeated pair throws on Add.
                if (detail.Idinventory != null && detail.Idunit != null)
                    zzDic.Add(detail.Idinventory.ToString() + "," + detail.Idunit.ToString(), uuid);
            }
            //行上业务规则
            IList localobjects = Ufida.T.SA.BE.SaleOption.GetCustomerInventoryList(idCustomer, idsInvIds, idsunitIds, "ID,Code,Name,Idinventory,Idunit");
            // A null list from GetCustomerInventoryList means no matches, and the empty result is
            // returned.
            if (localobjects == null)
                return result;
            //转换返回数据
            foreach (InventoryMutiCodeDTO item in localobjects)
            {
                // The key is built in the same way as zzDic's, so a match pairs a returned entry
                // with the line that has that inventory and unit.
                string invidunit = item.Idinventory.ToString()+ "," + item.Idunit.ToString();
                List<string> calist=new List<string>();
                if(item.Code!=null)
                {
                    calist.Add(item.Code.ToString());
                }
                     if(item.Name!=null)
                {
                    calist.Add(item.Name.ToString());
                }
                 // result.Add throws if two returned entries share the same inventory and unit
                 // pair.
                 if (zzDic.ContainsKey(invidunit))
                {
                    result.Add(zzDic[invidunit], calist);
                }
            }
            return result;
        }

        /// <summary>
        /// 手机端保存销售系列单据
        /// </summary>
        /// <param name="jsonData"></param>
        /// <param name="Vouchtype"></param>
        /// <returns></returns>
        public Dictionary<string, object> ReturnVoucherInfoOfApp(string jsonData, string Vouchtype)
        {
            // Every error inside, including the SA31017, SA31018 and SA31019 business errors,
            // reaches callers only through the plain Exception thrown by the catch.
            try
            {
                Dictionary<string, object> vouchersValues = new Dictionary<string, object>();
                if (string.IsNullOrEmpty(Vouchtype) || string.IsNullOrEmpty(jsonData))
                {
                    throw new BusinessException("SA31017");
                }
                IVoucherService voucherService = ServiceFactory.getService() as IVoucherService;
                IDataTemplateService DataTemplate = ServiceFactory.getService() as IDataTemplateService;

                // Only SA04, SA03 and SA01 are accepted. Each case deserializes its own DTO type
                // from jsonData and ends with GetData under the same code.
                switch (Vouchtype)
                {
                    //销售发货单
                    case "SA04":
                        SaleDeliveryDTO SaleDeliveryDTO = AjaxPro.JavaScriptDeserializer.DeserializeFromJson<SaleDeliveryDTO>(jsonData);
                        if (SaleDeliveryDTO != null)
                        {
                            // notNeedSync set to "true", in any case, is cleared before
                            // processing, and any other value is kept.
                            if (SaleDeliveryDTO.GetDynamicFieldValue("notNeedSync") != null && (SaleDeliveryDTO.GetDynamicFieldValue("notNeedSync")).ToString().ToLower() == "true")
                            {
                                SaleDeliveryDTO.SetDynamicFieldValue("notNeedSync", null);
                            }
                            // Customer and SettleCustomer must be present in the JSON. They are
                            // reduced to ids and then set to null.
                            SaleDeliveryDTO.Idcustomer = SaleDeliveryDTO.Customer.ID;
                            SaleDeliveryDTO.IdsettleCustomer = SaleDeliveryDTO.SettleCustomer.ID;
                            SaleDeliveryDTO.Customer = null;
                            SaleDeliveryDTO.SettleCustomer = null;
                            //业务类型
                            if (SaleDeliveryDTO.BusinessType == null)
                            {
                                SaleDeliveryDTO.BusinessType = BusinessType.Common;
                            }
                            //制单人
                            SaleDeliveryDTO.SetFieldValue("MakerID", ctx.UserID);
                            // The maker is always the current user, and it replaces whatever the
                            // JSON carried.
                            SaleDeliveryDTO.SetFieldValue("Maker", ctx.PersonName);

                            // 同步信息如是否序列号管理
                            new SaleDeliveryBP().SyncReferenceProperty(false, SaleDeliveryDTO);
                            // A voucher with no lines gets one empty line, so that calculation and
                            // the template have a row to work on.
                            if (SaleDeliveryDTO.SaleDeliveryDetails.Count == 0)
                            {
                                SaleDeliveryDTO.SaleDeliveryDetails.Add(new SaleDeliveryDetailDTO());
                            }
                            // For deliveries, reference properties are synced after the empty line
                            // is added, so that placeholder line is synced too.
                            SaleOption.SyncReferenceProperties(SaleDeliveryDTO.SaleDeliveryDetails.Cast<DTO>().ToList(), "SA04", true);

                            foreach (var item in SaleDeliveryDTO.DynamicPropertyKeys)
                            {
                                // Keys that contain "userdef" and "_" are split at "_". The first
                                // part picks the reference and the second the field, so
                                // "customer_userdef1" reads field userdef1.
                                if (item != null && item.ToString().IndexOf("userdef") > -1 && item.ToString().IndexOf('_') > -1)
                                {
                                    string referenceName = item.ToString().Split('_')[0];
                                    string fieldName = item.ToString().Split('_')[1];
                                    switch (referenceName.ToLower())
                                    {
                                        case "customer":
                                            // Customer is already null at this point, so a userdef
                                            // key that starts with customer or settlecustomer
                                            // reaches a null object.
                                            SaleDeliveryDTO.SetDynamicFieldValue(item.ToString(), SaleDeliveryDTO.Customer.GetDynamicFieldValue(fieldName));
                                            break;
                                        case "settlecustomer":
                                            SaleDeliveryDTO.SetDynamicFieldValue(item.ToString(), SaleDeliveryDTO.SettleCustomer.GetDynamicFieldValue(fieldName));
                                            break;
                                    }
                                }
                            }

                            //计算单据
                            #region 计算逻辑调整移动到服务端
                            if (SaleDeliveryDTO.GetDynamicFieldValue("IsJoincount") != null)
                            {
                                // An IsJoincount of "false" passes true to Caculate. Both a
                                // missing value and any other value use the default call.
                                if ((SaleDeliveryDTO.GetDynamicFieldValue("IsJoincount")).ToString().ToLower() == "false")
                                {
                                    voucherService.Caculate("SaleDelivery", SaleDeliveryDTO, true);
                                }
                                else
                                {
                                    voucherService.Caculate("SaleDelivery", SaleDeliveryDTO);
                                }
                            }
                            else
                            {
                                voucherService.Caculate("SaleDelivery", SaleDeliveryDTO);
                            }

                            //改使用计算服务来计算
                            voucherService.CalculateQuantity("SaleDelivery", SaleDeliveryDTO, false);
                            //清除缓存的扩展数据
                            foreach (var detail in SaleDeliveryDTO.SaleDeliveryDetails)
                            {
                                // Caculate runs before CalculateQuantity. After both, unitext1 to
                                // unitext5 are cleared on every line, so those cached values are
                                // not returned.
                                var tempDetail = (detail as DTO);
                                tempDetail.SetDynamicFieldValue("unitext1", null);
                                tempDetail.SetDynamicFieldValue("unitext2", null);
                                tempDetail.SetDynamicFieldValue("unitext3", null);
                                tempDetail.SetDynamicFieldValue("unitext4", null);
                                tempDetail.SetDynamicFieldValue("unitext5", null);
                            }
                            #endregion
                            vouchersValues = DataTemplate.GetData("SA04", SaleDeliveryDTO);
                        }
                        else
                        {
                            throw new BusinessException("SA31018");
                        }
                        break;
                    //销售订单
                    case "SA03":
                        SaleOrderDTO SaleOrderDTO = AjaxPro.JavaScriptDeserializer.DeserializeFromJson<SaleOrderDTO>(jsonData);
                        if (SaleOrderDTO != null)
                        {
                            if (SaleOrderDTO.GetDynamicFieldValue("notNeedSync") != null && (SaleOrderDTO.GetDynamicFieldValue("notNeedSync")).ToString().ToLower() == "true")
                            {
                                SaleOrderDTO.SetDynamicFieldValue("notNeedSync", null);
                            }
                            SaleOrderDTO.Idcustomer = SaleOrderDTO.Customer.ID;
                            SaleOrderDTO.IdsettleCustomer = SaleOrderDTO.SettleCustomer.ID;
                            SaleOrderDTO.Customer = null;
                            SaleOrderDTO.SettleCustomer = null;
                            //制单人信息
                            SaleOrderDTO.SetFieldValue("MakerID", ctx.UserID);
                            SaleOrderDTO.SetFieldValue("Maker", ctx.PersonName);
                            //业务类型
                            if (SaleOrderDTO.BusinessType == null)
                            {
                                SaleOrderDTO.BusinessType = BusinessType.Common;
                            }
                            new SaleOrderBP().SyncReferenceProperty(false, SaleOrderDTO);
                            // For orders, lines are synced before an empty line is added, so that
                            // placeholder is not synced, unlike the SA04 case.
                            SaleOption.SyncReferenceProperties(SaleOrderDTO.SaleOrderDetails.Cast<DTO>().ToList(), "SA03", true);
                            if (SaleOrderDTO.SaleOrderDetails.Count == 0)
                            {
                                SaleOrderDTO.SaleOrderDetails.Add(new SaleOrderDetailDTO());
                            }
                            //计算单据
                            #region 计算逻辑调整移动到服务端

                            foreach (var item in SaleOrderDTO.DynamicPropertyKeys)
                            {
                                if (item != null && item.ToString().IndexOf("userdef") > -1 && item.ToString().IndexOf('_') > -1)
                                {
                                    string referenceName = item.ToString().Split('_')[0];
                                    string fieldName = item.ToString().Split('_')[1];
                                    switch (referenceName.ToLower())
                                    {
                                        case "customer":
                                            SaleOrderDTO.SetDynamicFieldValue(item.ToString(), SaleOrderDTO.Customer.GetDynamicFieldValue(fieldName));
                                            break;
                                        case "settlecustomer":
                                            SaleOrderDTO.SetDynamicFieldValue(item.ToString(), SaleOrderDTO.SettleCustomer.GetDynamicFieldValue(fieldName));
                                            break;
                                    }
                                }
                            }

                            if (SaleOrderDTO.GetDynamicFieldValue("IsJoincount") != null)
                            {
                                if ((SaleOrderDTO.GetDynamicFieldValue("IsJoincount")).ToString().ToLower() == "false")
                                {
                                    voucherService.Caculate("SaleOrder", SaleOrderDTO, true);
                                }
                                else
                                {
                                    voucherService.Caculate("SaleOrder", SaleOrderDTO);
                                }
                            }
                            else
                            {
                                voucherService.Caculate("SaleOrder", SaleOrderDTO);
                            }


                            //改使用计算服务来计算
                            voucherService.CalculateQuantity("SaleOrder", SaleOrderDTO, false);

                            //清除缓存的扩展数据
                            foreach (var detail in SaleOrderDTO.SaleOrderDetails)
                            {
                                var tempDetail = (detail as DTO);
                                tempDetail.SetDynamicFieldValue("unitext1", null);
                                tempDetail.SetDynamicFieldValue("unitext2", null);
                                tempDetail.SetDynamicFieldValue("unitext3", null);
                                tempDetail.SetDynamicFieldValue("unitext4", null);
                                tempDetail.SetDynamicFieldValue("unitext5", null);
                            }
                            #endregion
                            vouchersValues = DataTemplate.GetData("SA03", SaleOrderDTO);
                        }
                        else
                        {
                            throw new BusinessException("SA31018");
                        }
                        break;
                    //销售报价单及销售订货报价单
                    case "SA01":
                        SaleQuotationDTO SaleQuotationDTO = AjaxPro.JavaScriptDeserializer.DeserializeFromJson<SaleQuotationDTO>(jsonData);
                        if (SaleQuotationDTO != null)
                        {
                            // The quotation customer is optional, and only its id is kept when it
                            // is present. Quotations have no settlement customer.
                            if (SaleQuotationDTO.Customer != null && SaleQuotationDTO.Customer.ID != null)
                            {
                                SaleQuotationDTO.Idcustomer = SaleQuotationDTO.Customer.ID;
                            }
                            SaleQuotationDTO.Customer = null;
                            //制单人
                            SaleQuotationDTO.SetFieldValue("MakerID", ctx.UserID);
                            SaleQuotationDTO.SetFieldValue("Maker", ctx.PersonName);
                            //业务类型
                            if (SaleQuotationDTO.BusinessType == null)
                            {
                                SaleQuotationDTO.BusinessType = BusinessType.Common;
                            }
                            new SaleQuotationBP().SyncReferenceProperty(false, SaleQuotationDTO);
                            SaleOption.SyncReferenceProperties(SaleQuotationDTO.SaleQuotationDetails.Cast<DTO>().ToList(), "SA01", true);
                            if (SaleQuotationDTO.SaleQuotationDetails.Count == 0)
                            {
                                SaleQuotationDTO.SaleQuotationDetails.Add(new SaleQuotationDetailDTO());
                            }
                            //计算单据
                            #region 计算逻辑调整移动到服务端
                            foreach (var item in SaleQuotationDTO.DynamicPropertyKeys)
                            {
                                if (item != null && item.ToString().IndexOf("userdef") > -1 && item.ToString().IndexOf('_') > -1)
                                {
                                    string referenceName = item.ToString().Split('_')[0];
                                    string fieldName = item.ToString().Split('_')[1];
                                    // Only the customer reference is handled for quotations.
                                    if (referenceName.ToLower() == "customer")
                                    {
                                        SaleQuotationDTO.SetDynamicFieldValue(item.ToString(), SaleQuotationDTO.Customer.GetDynamicFieldValue(fieldName));
                                    }
                                }
                            }

                            if (SaleQuotationDTO.GetDynamicFieldValue("IsJoincount") != null)
                            {
                                if ((SaleQuotationDTO.GetDynamicFieldValue("IsJoincount")).ToString().ToLower() == "false")
                                {
                                    voucherService.Caculate("SaleQuotation", SaleQuotationDTO, true);
                                }
                                else
                                {
                                    voucherService.Caculate("SaleQuotation", SaleQuotationDTO);
                                }
                            }
                            else
                            {
                                voucherService.Caculate("SaleQuotation", SaleQuotationDTO);
                            }
                            //改使用计算服务来计算
                            voucherService.CalculateQuantity("SaleQuotation", SaleQuotationDTO, false);

                            //清除缓存的扩展数据
                            foreach (var detail in SaleQuotationDTO.SaleQuotationDetails)
                            {
                                var tempDetail = (detail as DTO);
                                tempDetail.SetDynamicFieldValue("unitext1", null);
                                tempDetail.SetDynamicFieldValue("unitext2", null);
                                tempDetail.SetDynamicFieldValue("unitext3", null);
                                tempDetail.SetDynamicFieldValue("unitext4", null);
                                tempDetail.SetDynamicFieldValue("unitext5", null);
                            }
                            #endregion

                            vouchersValues = DataTemplate.GetData("SA01", SaleQuotationDTO);
                        }
                        else
                        {
                            throw new BusinessException("SA31018");
                        }
                        break;
                    default:
                        // Any other voucher type is rejected with SA31019.
                        throw new BusinessException("SA31019");
                }
                return vouchersValues;
            }
            catch (Exception e)
            {
                // Only the message is kept, and both the exception type and the stack trace are
                // lost here.
                throw new Exception(e.Message);
            }
        }
    }

        #endregion

}
