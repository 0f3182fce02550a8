/*
 * Keeps per-customer and per-salesperson credit occupancy rows in SA_CreditOccupancy: creating,
 * finding and deleting them, applying amount changes that come from business documents, and
 * writing SA_CreditOccupancyHistory rows for those changes. Document changes reach the table
 * through CreditOccupancyFactory, whose operate object yields variance DTOs. Save(oldDto, dto, op)
 * applies them at once, while CalcVariance only collects them for Save(List, EnumItem); both paths
 * end in UpdateCreditValue, which adds each non-zero delta in SQL and can refuse the update when
 * the new occupation would pass the credit line. The query and warning methods build raw SQL that
 * takes the enabled occupation kinds off the credit line, with the SCMCredit switches deciding
 * which kinds count and whether the save-time or *ForAudit column set is used. The CC region
 * trades retail-order credit with an external caller through SA_ExternalRecord rows and keeps
 * RetailOrderSettleAmount in step with them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Lanmeria.TP.EAP.Cloud.Interface.Service.Business;
using Ufida.T.AA.DTO;
using Ufida.T.AA.FI.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.CM.Interface.Constants;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Identifiers;
using Ufida.T.EAP.Logging;
using Ufida.T.EAP.QueryExt.DTO.QueryConditionDTO;
using Ufida.T.EAP.QueryExt.Interface;
using Ufida.T.GL.DTO;
using Ufida.T.GL.Interface;
using Ufida.T.MB.Interface;
using Ufida.T.SA.BE;
using Ufida.T.SA.BP.BEHelper;
using Ufida.T.SA.DTO;
using Ufida.T.SA.DTO.Credit;
using Ufida.T.SA.Interface;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.SM.Interface;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.Base.AuthorityLogin;
using static Ufida.T.SCM.Base.SCMEnum;
using Ufida.T.BAP.Util;
using Ufida.T.GL.Interface.Services;
using Ufida.T.PRT.Interface.DTO;
using Ufida.T.PRT.Interface;
using AjaxPro;
using Ufida.T.ST.DTO;
using Ufida.T.PU.DTO;

namespace Ufida.T.SA.BP.Credit
{
    /// <summary>
    /// Holds no instance fields, only the static logger, so the public methods can be called in any
    /// order. Every amount exists twice, once as a save-time column and once as a *ForAudit column,
    /// and SCMCredit.CreditControlOccasion decides which of the two a calculation reads.
    /// </summary>
    public class CreditOccupancyBP : ICreditOccupancyService
    {
        /// <summary>
        /// 创建赊销占用
        /// </summary>
        /// <returns></returns>
        public CreditOccupancyDTO GetInstance()
        {
            // Returns whatever default DTO the helper builds. Unlike the two-argument overload, it
            // sets no owner id and does not zero the amount fields.
            return new CreditOccupancyBEHelper(new CreditOccupancyDTO()).GetInstance();
        }

        /// <summary>
        /// 创建赊销占用
        /// </summary>
        /// <returns></returns>
        public CreditOccupancyDTO GetInstance(object Idcustomer, object Idclerk)
        {
            CreditOccupancyDTO creditOccupancyDTO = new CreditOccupancyBEHelper(new CreditOccupancyDTO()).GetInstance();

            // 根据客户或业务员获取赊销
            if (Idcustomer != null)
            {
                // The customer wins when both ids are given. The record's ID is set equal to the
                // owner id, so customer 1001 gets occupancy ID 1001.
                creditOccupancyDTO.Idcustomer = Idcustomer;
                creditOccupancyDTO.ID = Idcustomer;
            }
            else if (Idclerk != null)
            {
                creditOccupancyDTO.Idclerk = Idclerk;
                creditOccupancyDTO.ID = Idclerk;
            }

            // Zeroes all fourteen amounts so that a new record starts at 0 instead of null. With
            // neither id given, the DTO comes back with no owner at all.
            InitCreditFields(creditOccupancyDTO);
            return creditOccupancyDTO;
        }

        /// <summary>
        /// 创建赊销占用
        /// </summary>
        /// <returns></returns>
        public CreditOccupancyDTO Create(CreditOccupancyDTO creditDTO)
        {
            // Persists the DTO exactly as given. CreateByCustomer and CreateByClerk fill in the
            // owner, the ID and the zeroed amounts before they call here.
            CreditOccupancyBEHelper helper = new CreditOccupancyBEHelper(creditDTO);
            return helper.Create();
        }

        /// <summary>
        /// 修改赊销占用
        /// 独立存储 表头占用金额 及 表体颜色预警比例
        /// </summary>
        /// <param name="creditDTO"></param>
        public void Update(CreditOccupancyDTO creditDTO)
        {
            // Writes the DTO's absolute totals through the helper. UpdateCreditValue works
            // differently: it adds deltas in SQL. The CC methods read a row, change
            // RetailOrderSettleAmount in memory and save it through this method.
            CreditOccupancyBEHelper helper = new CreditOccupancyBEHelper(creditDTO);
            helper.Update();
        }

        /// <summary>
        /// 删除赊销占用
        /// </summary>
        /// <param name="creditDTO"></param>
        public void Delete(CreditOccupancyDTO creditDTO)
        {
            // Deletes whatever row the helper resolves from this DTO. DeleteByCustomer and
            // DeleteByClerk look the row up first and call here only when one exists.
            CreditOccupancyBEHelper helper = new CreditOccupancyBEHelper(creditDTO);
            helper.Delete();
        }

        /// <summary>
        /// 更新赊销占用
        /// </summary>
        /// <param name="list"></param>
        public void Update(List<CreditOccupancyDTO> list)
        {
            // One helper serves the whole list; its creditOccupancyDTO is swapped before each
            // Update. Items are therefore written one at a time in list order, and an exception
            // stops the items that remain.
            CreditOccupancyBEHelper helper = new CreditOccupancyBEHelper(new CreditOccupancyDTO());

            foreach (CreditOccupancyDTO item in list)
            {
                helper.creditOccupancyDTO = item;
                helper.Update();
            }
        }

        /// <summary>
        /// 根据客户或业务员ID查询记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public CreditOccupancyDTO FindById(object id)
        {
            // The same id is compared against both owner columns. If a value is both a clerk id
            // and a customer id, the result is whichever row the finder lists first. The id is
            // quoted straight into the OQL text.
            string oql = string.Format("CreditOccupancyDTO.idClerk='{0}' or CreditOccupancyDTO.idCustomer='{1}'", id, id);
            return FindCreditOccupyDTO(string.Empty, oql);
        }

        /// <summary>
        /// 根据客户或业务员ID查询记录
        /// </summary>
        /// <param name="creditQueryForOnlineDTO"></param>
        /// <returns></returns>
        public UFTable GetCreditValue(CreditQueryForOnlineDTO creditQueryForOnlineDTO)
        {
            // The query is built from three parts, SELECT fields plus FROM plus WHERE. The mode
            // decides which master table is left-joined and which credit limit column the balance
            // starts from.
            string selectFields = string.Empty;
            string tableName = string.Empty;
            string whereClause = string.Empty;
            string querySql = string.Empty;
            Dictionary<string, object> queryParamaters = new Dictionary<string, object>();

            if (creditQueryForOnlineDTO.CreditQueryMode == CreditQueryMode.Customer)
            {
                selectFields = GetCreditQueryFields(true);
                tableName = " FROM SA_CreditOccupancy LEFT JOIN AA_Partner ON SA_CreditOccupancy.idcustomer = AA_Partner.id ";
                // 'WHERE 1 = 1' lets each optional filter begin with AND. When neither filter is
                // given, every SA_CreditOccupancy row comes back, joined or not.
                whereClause = " WHERE 1 = 1 ";

                if (creditQueryForOnlineDTO.IdCustomer != null)
                {
                    whereClause += " AND SA_CreditOccupancy.idcustomer = @idcustomer ";
                    queryParamaters.Add("@idcustomer", creditQueryForOnlineDTO.IdCustomer);
                }

                // The id filter and the code filter can both apply; they are joined with AND.
                // Values travel as named parameters, not as text in the SQL.
                if (creditQueryForOnlineDTO.Customer != null && !String.IsNullOrEmpty(creditQueryForOnlineDTO.Customer.Code))
                {
                    whereClause += " AND AA_Partner.code = @partnerCode ";
                    queryParamaters.Add("@partnerCode", creditQueryForOnlineDTO.Customer.Code);
                }
            }
            else if (creditQueryForOnlineDTO.CreditQueryMode == CreditQueryMode.Clerk)
            {
                selectFields = GetCreditQueryFields(false);
                tableName = " FROM SA_CreditOccupancy LEFT JOIN AA_Person ON SA_CreditOccupancy.idclerk = AA_Person.id ";
                whereClause = " WHERE 1 = 1 ";

                if (creditQueryForOnlineDTO.IdClerk != null)
                {
                    whereClause += " AND SA_CreditOccupancy.idclerk = @idclerk ";
                    queryParamaters.Add("@idclerk", creditQueryForOnlineDTO.IdClerk);
                }

                if (creditQueryForOnlineDTO.Clerk != null && !String.IsNullOrEmpty(creditQueryForOnlineDTO.Clerk.Code))
                {
                    whereClause += " AND AA_Person.code = @clerkCode ";
                    queryParamaters.Add("@clerkCode", creditQueryForOnlineDTO.Clerk.Code);
                }
            }
            else
            {
                // Any mode other than Customer or Clerk is rejected before any SQL is built.
                throw new Exception("请传入查询方式");
            }

            querySql = selectFields + tableName + whereClause;
            // The result columns are creditLine, one column per enabled occupation kind, and
            // creditLineBalance, all as GetCreditQueryFields lays them out.
            return DBSessionFactory.getDBSession().findTable(querySql, queryParamaters);
        }

        /// <summary>
        /// 赊销查询方法获取赊销余额
        /// </summary>
        /// <param name="isCustomer"></param>
        /// <returns></returns>
        private string GetCreditQueryFields(bool isCustomer)
        {
            // Only the exact value AUDIT selects the *ForAudit columns. Any other occasion,
            // including an empty one, uses the save-time columns.
            bool isControlBySave = (SCMCredit.CreditControlOccasion == "AUDIT") ? false : true;
            // Every amount is cast to decimal(22, p), where p is the price precision. The format
            // ends in ', ', so the balance expression can follow the last column directly.
            string avlBalanceFormat = " CAST({0} AS decimal(22, " + SCMFormat.GetPricePrecision() + ")) AS {1}, ";
            StringBuilder selectFields = new StringBuilder(" SELECT ");
            // Two builders grow side by side. selectFields lists the visible columns, and
            // selectBalanceFields builds the single arithmetic expression that becomes
            // creditLineBalance.
            StringBuilder selectBalanceFields = new StringBuilder(" CAST(");
            selectFields.AppendFormat(avlBalanceFormat, isCustomer ? "AA_Partner.saleCreditLine" : "AA_Person.CreditQuantity", "creditLine");
            // The balance starts from the customer's saleCreditLine or the clerk's CreditQuantity,
            // with null read as 0.
            selectBalanceFields.Append(string.Format(" ISNULL({0}, 0) ", (isCustomer ? "saleCreditLine" : "CreditQuantity")));

            // Each enabled kind adds its column plus one balance term. Order, delivery, receivable
            // and revenue amounts are subtracted; prepayment, expense and retail amounts are
            // added. For example, with only orders and prepay enabled, a line of 1000,
            // orderunoutamount 300 and receiveuncancelamount 100 give 1000 - 300 + 100 = 800.
            if (SCMCredit.IsOrderedButNoSend)
            {
                selectFields.AppendFormat(avlBalanceFormat, isControlBySave ? "orderunoutamount" : "orderUnOutAmountForAudit", "orderunoutamount");
                selectBalanceFields.Append(isControlBySave ? " - ISNULL(orderunoutamount, 0)" : " - ISNULL(orderUnOutAmountForAudit, 0)");
            }

            if (SCMCredit.IsSendedButNoBalance)
            {
                selectFields.AppendFormat(avlBalanceFormat, isControlBySave ? "outunsettleamount" : "outunsettleamountForAudit", "outunsettleamount");
                selectBalanceFields.Append(isControlBySave ? " - ISNULL(outunsettleamount, 0)" : " - ISNULL(outunsettleamountForAudit, 0)");
            }

            if (SCMCredit.IsReceivableAccount)
            {
                selectFields.AppendFormat(avlBalanceFormat, isControlBySave ? "salesettleamount" : "salesettleamountForAudit", "salesettleamount");
                selectBalanceFields.Append(isControlBySave ? " - ISNULL(salesettleamount, 0)" : " - ISNULL(salesettleamountForAudit, 0)");
            }

            if (SCMCredit.IsRevenueBill)
            {
                selectFields.AppendFormat(avlBalanceFormat, isControlBySave ? "incomeunsettleamount" : "incomeunsettleamountForAudit", "incomeunsettleamount"); ;
                selectBalanceFields.Append(isControlBySave ? " - ISNULL(incomeunsettleamount, 0)" : " - ISNULL(incomeunsettleamountForAudit, 0)");
            }

            if (SCMCredit.IsPrepay)
            {
                selectFields.AppendFormat(avlBalanceFormat, isControlBySave ? "receiveuncancelamount" : "receiveuncancelamountForAudit", "receiveuncancelamount");
                selectBalanceFields.Append(isControlBySave ? " + ISNULL(receiveuncancelamount, 0)" : " + ISNULL(receiveuncancelamountForAudit, 0)");
            }

            if (SCMCredit.IsExpenseBill)
            {
                selectFields.AppendFormat(avlBalanceFormat, isControlBySave ? "expenseSettleAmount" : "expenseSettleAmountForAudit", "expenseSettleAmount");
                selectBalanceFields.Append(isControlBySave ? " + ISNULL(expenseSettleAmount, 0)" : " + ISNULL(expenseSettleAmountForAudit, 0)");
            }

            if (SCMCredit.IsRetailOrder)
            {
                selectFields.AppendFormat(avlBalanceFormat, isControlBySave ? "retailOrderSettleAmount" : "retailOrderSettleAmountForAudit", "retailOrderSettleAmount");
                selectBalanceFields.Append(isControlBySave ? " + ISNULL(retailOrderSettleAmount, 0)" : " + ISNULL(retailOrderSettleAmountForAudit, 0)");
            }

            // Closes the CAST that was opened when the builder was created, so the balance is
            // rounded to the same price precision as the other columns.
            selectBalanceFields.AppendFormat(" AS decimal(22, {0})) AS {1} ", SCMFormat.GetPricePrecision(), "creditLineBalance");

            // With no kind enabled, the result is creditLine followed by a creditLineBalance equal
            // to the credit line itself.
            return selectFields.ToString() + selectBalanceFields.ToString();
        }

        /// <summary>
        /// 根据客户或业务员ID查询记录
        /// </summary>
        /// <param name="idCustomers"></param>
        /// <param name="idClerks"></param>
        /// <returns></returns>
        public List<CreditOccupancyDTO> FindByIds(List<string> idCustomers, List<string> idClerks)
        {
            // Ids are joined unquoted into IN lists. For example, customers ["1","2"] and clerks
            // ["5"] give 'idcustomer in (1,2) OR idclerk in (5)'.
            string strWhere = string.Empty;

            if (idCustomers.Count > 0)
            {
                strWhere = " CreditOccupancyDTO.idcustomer in (" + String.Join(",", idCustomers.ToArray()) + ")";
            }

            if (idClerks.Count > 0)
            {
                if (idCustomers.Count > 0)
                {
                    strWhere += " OR ";
                }

                strWhere += " CreditOccupancyDTO.idclerk in (" + String.Join(",", idClerks.ToArray()) + ")";
            }

            List<CreditOccupancyDTO> list = new List<CreditOccupancyDTO>();

            // When both lists are empty, no query runs and an empty list is returned.
            if (idCustomers.Count > 0 || idClerks.Count > 0)
            {
                // The fixed field list loads every amount pair plus ts and both owner ids. Both
                // Save overloads need the owner ids to match loaded rows back to variance items.
                IList creditOccupancyDTOs = CreditOccupancyBEHelper.Finder.FindList("CreditOccupancyDTO.ID,CreditOccupancyDTO.orderunoutamount,CreditOccupancyDTO.orderunoutamountforaudit,CreditOccupancyDTO.outunsettleamount,CreditOccupancyDTO.outunsettleamountforaudit,CreditOccupancyDTO.salesettleamount,CreditOccupancyDTO.salesettleamountforaudit,CreditOccupancyDTO.incomeunsettleamount,CreditOccupancyDTO.incomeunsettleamountforaudit,CreditOccupancyDTO.receiveuncancelamount,CreditOccupancyDTO.receiveuncancelamountforaudit,CreditOccupancyDTO.expenseSettleAmount,CreditOccupancyDTO.expenseSettleAmountforaudit,CreditOccupancyDTO.ts,CreditOccupancyDTO.retailOrderSettleAmount,CreditOccupancyDTO.retailOrderSettleAmountForAudit,CreditOccupancyDTO.idcustomer,CreditOccupancyDTO.idclerk"
                    , strWhere);

                for (int i = 0, count = creditOccupancyDTOs.Count; i < count; i++)
                {
                    list.Add(creditOccupancyDTOs[i] as CreditOccupancyDTO);
                }
            }

            return list;
        }

        /// <summary>
        /// 根据往来单位ID查询赊销DTO
        /// </summary>
        /// <param name="customerId">往来单位ID</param>
        /// <returns></returns>
        public CreditOccupancyDTO FindByCustomerId(string customerId)
        {
            // Quotes the customer id into OQL, uses the same field list as FindByIds, and returns
            // the first match or null.
            IList list = CreditOccupancyBEHelper.Finder.FindList("CreditOccupancyDTO.ID,CreditOccupancyDTO.orderunoutamount,CreditOccupancyDTO.orderunoutamountforaudit,CreditOccupancyDTO.outunsettleamount,CreditOccupancyDTO.outunsettleamountforaudit,CreditOccupancyDTO.salesettleamount,CreditOccupancyDTO.salesettleamountforaudit,CreditOccupancyDTO.incomeunsettleamount,CreditOccupancyDTO.incomeunsettleamountforaudit,CreditOccupancyDTO.receiveuncancelamount,CreditOccupancyDTO.receiveuncancelamountforaudit,CreditOccupancyDTO.expenseSettleAmount,CreditOccupancyDTO.expenseSettleAmountforaudit,CreditOccupancyDTO.ts,CreditOccupancyDTO.retailOrderSettleAmount,CreditOccupancyDTO.retailOrderSettleAmountForAudit,CreditOccupancyDTO.idcustomer,CreditOccupancyDTO.idclerk"
                , "CreditOccupancyDTO.idCustomer='" + customerId + "'");
            if (list != null && list.Count > 0)
            {
                return list[0] as CreditOccupancyDTO;
            }
            return null;
        }

        /// <summary>
        /// 根据业务员ID查询赊销DTO
        /// </summary>
        /// <param name="clerkId"></param>
        /// <returns></returns>
        public CreditOccupancyDTO FindByClerkId(string clerkId)
        {
            // The clerk counterpart of FindByCustomerId. It matches on idClerk with the same field
            // list and returns the first match or null.
            IList list = CreditOccupancyBEHelper.Finder.FindList("CreditOccupancyDTO.ID,CreditOccupancyDTO.orderunoutamount,CreditOccupancyDTO.orderunoutamountforaudit,CreditOccupancyDTO.outunsettleamount,CreditOccupancyDTO.outunsettleamountforaudit,CreditOccupancyDTO.salesettleamount,CreditOccupancyDTO.salesettleamountforaudit,CreditOccupancyDTO.incomeunsettleamount,CreditOccupancyDTO.incomeunsettleamountforaudit,CreditOccupancyDTO.receiveuncancelamount,CreditOccupancyDTO.receiveuncancelamountforaudit,CreditOccupancyDTO.expenseSettleAmount,CreditOccupancyDTO.expenseSettleAmountforaudit,CreditOccupancyDTO.ts,CreditOccupancyDTO.retailOrderSettleAmount,CreditOccupancyDTO.retailOrderSettleAmountForAudit,CreditOccupancyDTO.idcustomer,CreditOccupancyDTO.idclerk"
                , "CreditOccupancyDTO.idClerk='" + clerkId + "'");

            if (list.Count > 0)
            {
                return list[0] as CreditOccupancyDTO;
            }

            return null;
        }

        /// <summary>
        /// Returns a CASE expression, not a full query. It refers to SA_CreditOccupancy.idcustomer,
        /// so it only works inside a query over that table, as GetWarningDataSql uses it.
        /// </summary>
        private string GetOverdueReceivablesSql(bool isCreditControlBySave, bool isMobile)
        {
            StringBuilder sbWhere = new StringBuilder();
            DateTime loginDate = SCMDate.GetLoginDate();
            // On mobile, overdue is judged against the current clock instead of the login date.
            if (isMobile)
                loginDate = System.DateTime.Now;
            sbWhere.AppendLine("    case ");
            // The account option SAAccount picks the source. With value 1 it sums sales invoice
            // lines; with anything else it sums sales delivery lines. Both give TaxAmount minus
            // SettleAmount for documents whose settling customer is this occupancy row's customer.
            sbWhere.AppendLine("        when (select value from EAP_AccInformation where Name='SAAccount') = 1");
            sbWhere.AppendLine("         then (select SUM(isnull(TaxAmount,0))-SUM(isnull(SettleAmount,0)) from SA_SaleInvoice_b where idSaleInvoiceDTO in(");
            sbWhere.AppendLine("	            select id");
            sbWhere.AppendLine("	            from SA_SaleInvoice");
            sbWhere.AppendLine("	            where iscancel <>'180'  and idsettleCustomer =SA_CreditOccupancy.idcustomer");
            // DATEDIFF(day, maturity, date) > 0 keeps only documents whose maturity day lies
            // strictly before the date. A maturity on day 10 with a login on day 11 gives 1 and
            // counts; the same day gives 0 and does not.
            sbWhere.AppendLine("	            and DATEDIFF(day ,recivingMaturity," + TPDateTime.ToSQL(loginDate, TPDateTime.ToSQLStyle.DateOnly) + ")>0");
            // Under audit-time control, only documents with the voucherState literal shown are
            // summed. Under save-time control, every document that passes the iscancel filter
            // counts.
            if (!isCreditControlBySave)
            {
                sbWhere.AppendLine(" and voucherState = '189' ");
            }
            sbWhere.AppendLine("))");
            sbWhere.AppendLine("         else (select SUM(isnull(TaxAmount,0))-SUM(isnull(SettleAmount,0)) from SA_SaleDelivery_b where idSaleDeliveryDTO in(");
            sbWhere.AppendLine("	            select id");
            sbWhere.AppendLine("	            from SA_SaleDelivery");
            sbWhere.AppendLine("	            where iscancel <>'180'  and idsettleCustomer =SA_CreditOccupancy.idcustomer");
            sbWhere.AppendLine("	            and DATEDIFF(day ,recivingMaturity," + TPDateTime.ToSQL(loginDate, TPDateTime.ToSQLStyle.DateOnly) + ")>0 ");
            // The delivery branch also leaves out rows flagged IsBeforeSystemInuse.
            sbWhere.AppendLine("             and SA_SaleDelivery.IsBeforeSystemInuse = 0");

            if (!isCreditControlBySave)
            {
                sbWhere.AppendLine(" and voucherState = '189' ");
            }

            sbWhere.AppendLine("))");
            sbWhere.AppendLine("    end");
            return sbWhere.ToString();
        }

        /// <summary>
        /// Builds the credit-warning query over customers that have a credit line. With isPaging it
        /// wraps the inner select, computes creditBalance from the warning percentage, keeps only
        /// negative balances and numbers the rows; without paging it returns the inner select,
        /// whose creditBalance is a 0.00 placeholder. It returns null when the MP option
        /// CreditExceedWarning is "0", and both callers shown turn that into an empty UFTable.
        /// </summary>
        public string GetWarningDataSql(string orderFields, string msgPatternWhereSql, string msgSpecialWhereSql, bool isPaging, bool isMobile)
        {
            StringBuilder sbWhere = new StringBuilder();
            bool isControlBySave = (SCMCredit.CreditControlOccasion == "AUDIT") ? false : true;
            IAccountOptionService accountService = ServiceFactory.getService() as IAccountOptionService;
            AccInformationDTO isCreditWarningDTO = accountService.GetAccountInfo("MP", "CreditExceedWarning");

            if (isCreditWarningDTO.Value == "0")
            {
                return null;
            }

            string overdueReceivablesSql = GetOverdueReceivablesSql(isControlBySave, isMobile);
            // SCMSQL.ReplaceCreditItemSqlForAudit rewrites the brace tokens according to
            // isControlBySave. Order and receipt amounts below zero are shown as 0. Each line ends
            // in a comma because more columns follow.
            string sql = @"case when {OrderUnOutAmountForAudit} < 0 then 0 else {OrderUnOutAmountForAudit} end  as orderunoutamount,
                                {OutUnSettleAmountForAudit} as outunsettleamount,
                                {SaleSettleAmountForAudit} as salesettleamount, 
                                {IncomeUnSettleAmountForAudit} as incomeunsettleamount,
                                case when isnull({ReceiveUnCancelAmountForAudit},0) < 0 then 0 else isnull({ReceiveUnCancelAmountForAudit},0) end   as receiveuncancelamount ,
                                isnull({ExpenseSettleAmountForAudit},0)  as expenseSettleAmount ,
                                isnull({RetailOrderSettleAmountForAudit},0)  as retailOrderSettleAmount ,";

            sbWhere.AppendLine("select AA_Partner.Code as customer_Code,AA_Partner.name as customer_Name,");
            sbWhere.AppendLine("AA_Partner.Id as customer_Id,");
            sbWhere.AppendLine(SCMSQL.ReplaceCreditItemSqlForAudit(sql, isControlBySave));
            sbWhere.AppendLine("isnull(AA_Partner.SaleCreditLine,0) as saleCreditLine,");
            // creditBalance is a constant here; only the paging wrapper below computes a real
            // value.
            sbWhere.AppendLine("AA_Person.Name as person_Name ,AA_Department.Name as department_Name,0.00 as creditBalance,");
            // The overdue expression appears twice so that a null or negative sum is reported as
            // 0. A sum of -50 becomes 0, and 120 stays 120.
            sbWhere.AppendLine("case when ");
            sbWhere.AppendLine("isnull((");
            sbWhere.AppendLine(overdueReceivablesSql);
            sbWhere.AppendLine("),0)  < 0 then 0 else ");
            sbWhere.AppendLine("isnull((");
            sbWhere.AppendLine(overdueReceivablesSql);
            sbWhere.AppendLine("),0)  end ");
            sbWhere.AppendLine(" as overdueReceivables");
            // Paging adds one subquery column per credit option, so the outer formula can read the
            // flags row by row instead of from the C# SCMCredit switches.
            if (isPaging)
            {
                sbWhere.AppendLine(",");
                sbWhere.AppendLine(" (select value from EAP_AccInformation where Name='IsOrderedButNoSend') as IsOrderedButNoSend,");
                sbWhere.AppendLine("(select value from EAP_AccInformation where Name='IsSendedButNoBalance') as IsSendedButNoBalance,");
                sbWhere.AppendLine("(select value from EAP_AccInformation where Name='IsPrepay') as IsPrepay,");
                sbWhere.AppendLine("(select value from EAP_AccInformation where Name='IsRevenueBill') as IsRevenueBill,");
                sbWhere.AppendLine("(select value from EAP_AccInformation where Name='IsReceivableAccount') as IsReceivableAccount");
                sbWhere.AppendLine(",(select value from EAP_AccInformation where Name='IsExpenseBill') as IsExpenseBill");
                sbWhere.AppendLine(",(select value from EAP_AccInformation where Name='IsRetailOrder') as IsRetailOrder");
            }

            // The inner join drops rows whose idcustomer is null or has no partner. The WHERE then
            // keeps only customers whose SaleCreditLine is set.
            sbWhere.AppendLine("from SA_CreditOccupancy");
            sbWhere.AppendLine("inner join AA_Partner on SA_CreditOccupancy.idcustomer=AA_Partner.id");//关联往来单位
            sbWhere.AppendLine("left join AA_Person on AA_Person.id=AA_Partner.IdsaleMan");
            sbWhere.AppendLine("left join AA_Department on AA_Department.id=AA_Partner.IdsaleDepartment");
            sbWhere.AppendLine("where AA_Partner.SaleCreditLine is not null");

            // When the user's row-permission string for partners is non-empty, it is inserted
            // verbatim into an IN clause on idcustomer. An empty string means no restriction.
            string rowAuth = SCMAuth.GetRowAuthString("PartnerDTO");
            if (!String.IsNullOrEmpty(rowAuth))
            {
                sbWhere.AppendLine(" and SA_CreditOccupancy.idcustomer in (" + rowAuth + " ) ");
            }

            // The message-pattern condition is appended verbatim after ' and '. It may contain a
            // {0} placeholder, which string.Format below fills with msgSpecialWhereSql;
            // FindWarning passes a maturity-date condition there.
            if (!string.IsNullOrEmpty(msgPatternWhereSql))
            {
                sbWhere.Append(" and " + msgPatternWhereSql);
            }

            string tmpSql = string.Empty;
            if (isPaging)
            {
                tmpSql = sbWhere.ToString();
                if (!string.IsNullOrEmpty(msgPatternWhereSql))
                {
                    // The placeholder is filled only when a pattern condition was given. Without
                    // one, msgSpecialWhereSql is ignored.
                    tmpSql = string.Format(tmpSql, msgSpecialWhereSql);
                }

                string orderBy = string.Empty;
                // Order fields arrive with dots and are turned into the underscore aliases of the
                // inner select, so customer.Code becomes customer_Code. Fields that
                // SaleOrderBP.IsOrderByList rejects fall back to customer_Code.
                if (!string.IsNullOrEmpty(orderFields) && SaleOrderBP.IsOrderByList(orderFields))
                {
                    orderBy = "order by " + orderFields.Replace(".", "_");
                }
                else
                {
                    orderBy = "order by customer_Code";
                }
                // Both paging callers filter the result on a RowNumber column, which comes from
                // this row-number expression built over orderBy.
                string rowNumber = SCMSQL.GetRowNumberForTurnPageSql(orderBy);
                StringBuilder sbPagingData = new StringBuilder();
                sbPagingData.AppendLine("Select " + rowNumber + " ,aa.* from (select ");
                sbPagingData.AppendLine(" customer_Code,customer_Name,customer_Id,person_Name,department_Name");
                sbPagingData.AppendLine(",OrderUnOutAmount,OutUnSettleAmount,SaleSettleAmount,IncomeUnSettleAmount,saleCreditLine,ReceiveUnCancelAmount,ExpenseSettleAmount,overdueReceivables");

                // A missing or empty CreditExceedWarningPercentage means 100. A non-numeric value
                // makes Convert.ToInt32 throw.
                int warningPercentage = (string.IsNullOrEmpty(SCMOption.GetAccValue("MP", "CreditExceedWarningPercentage")) ? 100 : Convert.ToInt32(SCMOption.GetAccValue("MP", "CreditExceedWarningPercentage")));
                // The warning balance is the credit line scaled by the percentage, minus or plus
                // each amount whose option column is 1. For example, a line of 1000 at 80 percent
                // with orders enabled and 900 open gives 800 - 900 = -100, so the customer is
                // listed with creditBalance -100.
                string creditBalanceFormula = @" ((saleCreditLine * " + warningPercentage.ToString() + @"/100)
                                    -case when IsOrderedButNoSend=1 then OrderUnOutAmount else 0 end
                                    -case when IsSendedButNoBalance=1 then OutUnSettleAmount else 0 end
                                    +case when IsPrepay=1 then ReceiveUnCancelAmount else 0 end
                                    +case when IsExpenseBill =1 then  ExpenseSettleAmount else 0 end
                                    -case when IsRevenueBill=1 then  IncomeUnSettleAmount else 0 end
                                    -case when IsReceivableAccount=1 then  SaleSettleAmount else 0 end
                                    -case when IsRetailOrder=1 then  RetailOrderSettleAmount else 0 end)";

                sbPagingData.AppendLine(",(");
                sbPagingData.AppendLine(creditBalanceFormula);
                sbPagingData.AppendLine(") as creditBalance");
                sbPagingData.AppendLine("from (" + tmpSql + ") as TmpTable");
                // The formula is repeated in the WHERE because SQL cannot filter on the
                // creditBalance alias defined in the same select.
                sbPagingData.AppendLine(" where (");
                sbPagingData.AppendLine(creditBalanceFormula);
                sbPagingData.AppendLine(")<0)aa");
                tmpSql = sbPagingData.ToString();
            }
            else
            {
                // Without paging, an order clause is added only for accepted fields. There is no
                // default ordering here.
                if (!string.IsNullOrEmpty(orderFields) && SaleOrderBP.IsOrderByList(orderFields))
                {
                    sbWhere.AppendLine("order by " + orderFields.Replace(".", "_"));
                }

                tmpSql = sbWhere.ToString();
                if (!string.IsNullOrEmpty(msgPatternWhereSql))
                {
                    tmpSql = string.Format(tmpSql, msgSpecialWhereSql);
                }
            }

            return tmpSql;
        }

        /// <summary>
        /// Reads the columns that the non-paging warning query produces and fills in creditBalance.
        /// Rows whose balance is zero or positive are removed. It uses the C# SCMCredit switches
        /// instead of per-row option columns, and unlike the paging SQL it applies no warning
        /// percentage.
        /// </summary>
        private UFTable CaculateCreditBalance(UFTable ufTable)
        {
            decimal creditBalance = 0;
            bool isOrderedButNoSend = SCMCredit.IsOrderedButNoSend;
            bool isSendedButNoBalance = SCMCredit.IsSendedButNoBalance;
            bool isPrepay = SCMCredit.IsPrepay;
            bool isRevenueBill = SCMCredit.IsRevenueBill;
            bool isReceivableAccount = SCMCredit.IsReceivableAccount;
            bool isExpenseBill = SCMCredit.IsExpenseBill;
            bool isRetailOrder = SCMCredit.IsRetailOrder;
            // Runs from the last row down, so removing a row does not shift the rows not yet
            // visited.
            for (int i = ufTable.Count - 1; i >= 0; i--)
            {
                DataRow dataRow = ufTable.DataTable.Rows[i];
                creditBalance = (decimal)dataRow["saleCreditLine"];
                if (isOrderedButNoSend)
                {
                    creditBalance = creditBalance - (decimal)dataRow["orderunoutamount"];
                }

                if (isSendedButNoBalance)
                {
                    creditBalance = creditBalance - (decimal)dataRow["outunsettleamount"];
                }

                if (isPrepay)
                {
                    creditBalance = creditBalance + (decimal)dataRow["receiveuncancelamount"];
                }

                if (isExpenseBill)
                {
                    creditBalance = creditBalance + (decimal)dataRow["expenseSettleAmount"];
                }

                if (isRevenueBill)
                {
                    creditBalance = creditBalance - (decimal)dataRow["incomeunsettleamount"];
                }

                if (isReceivableAccount)
                {
                    creditBalance = creditBalance - (decimal)dataRow["salesettleamount"];
                }

                if (isRetailOrder)
                {
                    creditBalance = creditBalance - (decimal)dataRow["retailOrderSettleAmount"];
                }

                // A balance of exactly 0 is removed too, so only customers strictly past their
                // line remain.
                if (creditBalance >= 0)
                {
                    ufTable.DataTable.Rows.Remove(dataRow);
                }
                else
                {
                    dataRow["creditBalance"] = creditBalance;
                }

            }

            return ufTable;
        }

        /// <summary>
        /// 移动端获取赊销预警数据
        /// </summary>
        /// <param name="whereOql">查询条件</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">每页条数</param>
        public UFTable GetCreditWarningDataForMoblie(string whereOql, int pageIndex, int pageSize)
        {
            // The clerk-is-null condition is appended directly to whereOql, and the result goes in
            // as the message-pattern condition. With whereOql empty, it alone becomes ' and
            // SA_CreditOccupancy.idclerk is null'.
            whereOql += "  SA_CreditOccupancy.idclerk is  null ";
            // Both paging and mobile are on: rows come back numbered, and overdue amounts are
            // measured against the current clock instead of the login date.
            string sql = GetWarningDataSql(string.Empty, whereOql, string.Empty, true, true);

            if (string.IsNullOrEmpty(sql))
            {
                return new UFTable();
            }

            // pageIndex is zero-based. pageIndex 2 with pageSize 10 keeps RowNumber 21 to 30.
            sql = string.Format(@"with CTE as ({0}) select * from CTE where RowNumber  BETWEEN {1}  AND {2}", sql, pageIndex * pageSize + 1, (pageIndex + 1) * pageSize);
            return DBSessionFactory.getDBSession().findTable(sql);
        }

        /// <summary>
        /// 赊销额度获取
        /// </summary>
        /// <param name="id">往来单位ID/业务员ID</param>
        /// <returns>赊销额度</returns>
        public decimal? GetCreditValue(object id)
        {
            // Looks up the row by customer or clerk id and lets SaleOption.GetCreditValue total
            // the occupation on the save or audit column set. What it returns for a missing record
            // is decided there.
            bool isControlBySave = (SCMCredit.CreditControlOccasion == "AUDIT") ? false : true;
            return SaleOption.GetCreditValue(this.FindById(id), isControlBySave);
        }

        /// <summary>
        /// Returns an empty list without querying when ids is empty. Otherwise the ids go unquoted
        /// into an IN list, and the finder receives an empty field list.
        /// </summary>
        public List<CreditOccupancyDTO> FindListByClerkIds(List<string> ids)
        {
            string strWhere = string.Empty;
            if (ids.Count > 0)
            {
                strWhere = " idClerk in (" + String.Join(",", ids.ToArray()) + ")";
            }
            else
            {
                return new List<CreditOccupancyDTO>();
            }

            IList creditOccupancyDTOs = CreditOccupancyBEHelper.Finder.FindList(string.Empty, strWhere);
            List<CreditOccupancyDTO> list = new List<CreditOccupancyDTO>();

            for (int i = 0, count = creditOccupancyDTOs.Count; i < count; i++)
            {
                list.Add(creditOccupancyDTOs[i] as CreditOccupancyDTO);
            }

            return list;
        }

        /// <summary>
        /// 赊销上限预警 查询记录
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="whereOql"></param>
        /// <returns></returns>
        public IList FindList(string fields, string whereOql)
        {
            // Passes fields and condition straight to the finder and returns its raw IList.
            return CreditOccupancyBEHelper.Finder.FindList(fields, whereOql);
        }

        /// <summary>
        /// 创建赊销占用
        /// </summary>
        /// <returns></returns>
        public CreditOccupancyDTO CreateByCustomer(PartnerDTO customer, string idcustomer = null)
        {
            // A customer whose partner type id differs from "226" supplies the id. When the type
            // is "226" or customer is null, the optional idcustomer argument is used as given. A
            // blank or whitespace id means nothing is created and null is returned.
            if (customer != null && customer.PartnerType.Id.ToUpper() != "226")
            {
                idcustomer = customer.ID.ToString();
            }

            if (!String.IsNullOrWhiteSpace(idcustomer))
            {
                // Builds the record the way GetInstance(id, null) does, with ID equal to the owner
                // id and every amount at zero, then inserts it.
                CreditOccupancyDTO creditOccupancyDTO = this.GetInstance();
                creditOccupancyDTO.Idcustomer = idcustomer;
                creditOccupancyDTO.ID = idcustomer;
                InitCreditFields(creditOccupancyDTO);
                return Create(creditOccupancyDTO);
            }

            return null;
        }

        /// <summary>
        /// 创建赊销占用
        /// </summary>
        /// <returns></returns>
        public CreditOccupancyDTO CreateByClerk(PersonDTO clerk, string idClerk = null)
        {
            // A salesman supplies his own id. Otherwise the optional idClerk argument is used, and
            // a blank id creates nothing and returns null.
            if (clerk != null && clerk.IsSalesman)
            {
                idClerk = clerk.ID.ToString();
            }

            if (!String.IsNullOrWhiteSpace(idClerk))
            {
                CreditOccupancyDTO creditOccupancyDTO = this.GetInstance();
                creditOccupancyDTO.Idclerk = idClerk;
                creditOccupancyDTO.ID = idClerk;
                InitCreditFields(creditOccupancyDTO);
                return Create(creditOccupancyDTO);
            }

            return null;
        }

        /// <summary>
        /// 删除赊销占用
        /// </summary>
        /// <param name="customer"></param>
        public void DeleteByCustomer(PartnerDTO customer)
        {
            // Removes the occupancy when the partner type id is not "226", or when it is "226" and
            // the partner is marked Deleted. If no row is found, nothing happens.
            if ((customer.PartnerType.Id.ToUpper() == "226" && customer.Status == DTOStatus.Deleted) || customer.PartnerType.Id.ToUpper() != "226")
            {
                CreditOccupancyDTO creditOccupancyDTO = this.FindByCustomerId(customer.ID.ToString());
                if (creditOccupancyDTO != null)
                {
                    Delete(creditOccupancyDTO);
                }
            }
        }

        /// <summary>
        /// 删除赊销占用
        /// </summary>
        /// <param name="clerk"></param>
        public void DeleteByClerk(PersonDTO clerk)
        {
            // && binds tighter than ||, so this reads (not salesman and Deleted) or salesman. A
            // salesman's record is removed at any status; a non-salesman's record only once he is
            // deleted.
            if (!clerk.IsSalesman && clerk.Status == DTOStatus.Deleted || clerk.IsSalesman)
            {
                CreditOccupancyDTO creditOccupancyDTO = this.FindByClerkId(clerk.ID.ToString());
                if (creditOccupancyDTO != null)
                {
                    this.Delete(creditOccupancyDTO);
                }
            }
        }

        /// <summary>
        /// Defaults to true when the SA option IsRecordCreditValue is absent. When present, any
        /// value other than "1" turns recording off, which makes CalcVariance, Save(List, EnumItem)
        /// and WriteCreditLog do nothing.
        /// </summary>
        private bool RecordCredit()
        {
            AccInformationDTO accountInfo = SaleOption.GetProperty("SA", "IsRecordCreditValue");
            bool isRecord = true;
            if (accountInfo != null)
            {
                isRecord = accountInfo.Value == "1" ? true : false;
            }
            return isRecord;
        }

        /// <summary>
        /// 获取赊销占用的状态
        /// </summary>
        /// <param name="oldDTO">原DTO</param>
        /// <param name="newDTO">新DTO</param>
        /// <param name="operationType">操作类型</param>
        /// <param name="list">返回</param>
        public void CalcVariance(Ufida.T.EAP.Domains.DTO oldDTO, Ufida.T.EAP.Domains.DTO newDTO, EnumItem operationType, List<CreditOccupancyDTO> list, CreditCalcOpportunity creditCalcOpportunity, bool isFromSearch = false)
        {
            // The group edition skips credit tracking entirely. Otherwise the factory picks an
            // operate object for the document pair and operation, and a null object means nothing
            // is collected.
            if (LoginInfoHelper.GetVersionType() == VersionTypeEnum.GroupVersion)
            {
                return;
            }

            ICreditOccupancyOperate creditOccupancyOperate = CreditOccupancyFactory.Instance.Create(oldDTO, newDTO, operationType);

            if (creditOccupancyOperate != null && RecordCredit())
            {
                creditOccupancyOperate.SetIsSave(true);
                List<CreditOccupancyDTO> listPrepayEstimateAmountVarianceValue = creditOccupancyOperate.GetCreditOccupancyVarianceValue(operationType);
                // Variances are only appended to the caller's list; SA_CreditOccupancy is not
                // changed here. Save(List, EnumItem) is the method in this class that applies such
                // a list.
                list.AddRange(listPrepayEstimateAmountVarianceValue);

                string DtoName = string.Empty;
                object VoucherID = null;
                // The voucher name and id come from the new document, or from the old one when
                // newDTO is null.
                if (newDTO != null)
                {
                    DtoName = newDTO.GetType().Name;
                    VoucherID = newDTO.ID;
                }
                else if (oldDTO != null)
                {
                    DtoName = oldDTO.GetType().Name;
                    VoucherID = oldDTO.ID;
                }

                // History rows for these variances are written at once unless isFromSearch is set.
                if (!isFromSearch)
                {
                    WriteCreditLog(listPrepayEstimateAmountVarianceValue, operationType, newDTO == null ? oldDTO.Code : newDTO.Code, DtoName, VoucherID);
                }
            }
        }

        /// <summary>
        /// 批量更新赊销额度和赊销历史
        /// </summary>
        /// <param name="listCreditVarianceValue">赊销变化的List</param>
        /// <param name="operationType">更新类型</param>
        public void Save(List<CreditOccupancyDTO> listCreditVarianceValue, EnumItem operationType)
        {
            // Applies collected variances. It gathers the owner ids, loads every matching
            // occupancy row with one FindByIds call, then adds each variance to its row. Items
            // without a matching row are skipped without notice.
            if (RecordCredit() == false)
            {
                return;
            }

            List<string> idCustomers = new List<string>();
            List<string> idClerks = new List<string>();

            // An item with both ids counts as a customer item. Items with neither id are not
            // looked up and later find no match.
            listCreditVarianceValue.ForEach(item =>
            {
                if (item.Idcustomer != null && !string.IsNullOrEmpty(item.Idcustomer.ToString()))
                {
                    idCustomers.Add(item.Idcustomer.ToString());
                }
                else if (item.Idclerk != null && !string.IsNullOrEmpty(item.Idclerk.ToString()))
                {
                    idClerks.Add(item.Idclerk.ToString());
                }
            });

            List<CreditOccupancyDTO> listCreditOccupancy = FindByIds(idCustomers, idClerks);
            DBSession dbsession = DBSessionFactory.getDBSession();

            foreach (CreditOccupancyDTO item in listCreditVarianceValue)
            {
                // Rows match on equal id text, customer to customer or clerk to clerk. Because the
                // comparison is on strings, a boxed int 7 and the string "7" match.
                CreditOccupancyDTO creditOccupancyDto = listCreditOccupancy.Find(o => (o.Idcustomer != null && item.Idcustomer != null && o.Idcustomer.ToString().Equals(item.Idcustomer.ToString())) || (o.Idclerk != null && item.Idclerk != null && o.Idclerk.ToString().Equals(item.Idclerk.ToString())));
                if (creditOccupancyDto != null)
                {
                    // All updates share one session. A limit violation throws from
                    // UpdateCreditValue and leaves the remaining items unapplied.
                    UpdateCreditValue(item, creditOccupancyDto.ID, dbsession, operationType);
                }
            }

            // operationType is the caller's object, and its Name is changed in place. After an
            // edit it is set back to the edit wording, undoing the change wording that the other
            // Save overload may have set.
            if (operationType.Code == "Edit")
            {
                operationType.Name = "修改";
            }
        }

        /// <summary>
        /// Concatenates one INSERT per variance and runs them as a single batch. An empty list
        /// executes nothing.
        /// </summary>
        private void WriteCreditLog(List<CreditOccupancyDTO> listCreditVarianceValue, EnumItem operationType, string voucherCode, string VoucherName, object VoucherID)
        {
            if (RecordCredit() == false)
            {
                return;
            }

            DBSession dbsession = DBSessionFactory.getDBSession();
            StringBuilder sbInsertHistorySQL = new StringBuilder();
            foreach (CreditOccupancyDTO item in listCreditVarianceValue)
            {
                sbInsertHistorySQL.AppendLine(GetBatchInsertSQl(item, voucherCode, operationType, VoucherName, VoucherID));
            }

            if (sbInsertHistorySQL.Length > 0)
            {
                dbsession.executeNonQuery(sbInsertHistorySQL.ToString());
            }
        }


        /// <summary>
        /// 根据DTO变化保存赊销额度和赊销历史
        /// </summary>
        /// <param name="oldDto"></param>
        /// <param name="dto"></param>
        /// <param name="operationType"></param>
        public void Save(EAP.Domains.DTO oldDto, EAP.Domains.DTO dto, EnumItem operationType)
        {
            // The single-step path: it computes variances, applies them and records history in one
            // call, with the same group-edition and recording checks as CalcVariance.
            if (LoginInfoHelper.GetVersionType() == VersionTypeEnum.GroupVersion)
            {
                return;
            }

            //  是否设置记录赊销的信用控制时机值
            AccInformationDTO accountInfo = SaleOption.GetProperty("SA", "IsRecordCreditValue");
            // Same rule as RecordCredit, evaluated inline: absent means record, and only "1" keeps
            // recording on when the option exists.
            bool isRecord = true;
            if (accountInfo != null)
            {
                isRecord = accountInfo.Value == "1" ? true : false;
            }

            #region 获取赊销操作接口
            ICreditOccupancyOperate creditOccupancyOperate = CreditOccupancyFactory.Instance.Create(oldDto, dto, operationType);

            if ((creditOccupancyOperate != null && isRecord == true))
            {
                // Each DTO carries the amounts to add per column. UpdateCreditValue adds them to
                // the stored values rather than replacing them.
                List<CreditOccupancyDTO> creditOccupancyDTOs = creditOccupancyOperate.GetCreditOccupancyVarianceValue(operationType);

                //  获取业务员和客户ID，批量查找赊销记录
                List<string> idCustomers = new List<string>();
                List<string> idClerks = new List<string>();
                creditOccupancyDTOs.ForEach(item =>
                {
                    if (item.Idcustomer != null && !string.IsNullOrEmpty(item.Idcustomer.ToString()))
                    {
                        idCustomers.Add(item.Idcustomer.ToString());
                    }
                    else if (item.Idclerk != null && !string.IsNullOrEmpty(item.Idclerk.ToString()))
                    {
                        idClerks.Add(item.Idclerk.ToString());
                    }
                });

                List<CreditOccupancyDTO> creditOccupancyDTOInfos = FindByIds(idCustomers, idClerks);

                // When an edit has its IsChanged field set to true, the history rows get the
                // change wording instead of the edit wording. dto must be non-null on this path
                // because GetFieldValue is called on it.
                if (operationType.Code == "Edit")
                {
                    if (dto.GetFieldValue("IsChanged") != null && Convert.ToBoolean(dto.GetFieldValue("IsChanged")))
                    {
                        operationType.Name = "变更";
                    }
                }
                // - 业务处理

                DBSession dbsession = DBSessionFactory.getDBSession();
                StringBuilder sbInsertHistorySQL = new StringBuilder();
                StringBuilder sbUpdateSQL = new StringBuilder();

                // Each variance is matched to its loaded row by customer or clerk id text, as in
                // Save(List, EnumItem).
                foreach (CreditOccupancyDTO item in creditOccupancyDTOs)
                {
                    CreditOccupancyDTO creditOccupancyDto = creditOccupancyDTOInfos.Find(o => (o.Idcustomer != null && item.Idcustomer != null && o.Idcustomer.ToString().Equals(item.Idcustomer.ToString())) || (o.Idclerk != null && item.Idclerk != null && o.Idclerk.ToString().Equals(item.Idclerk.ToString())));

                    // All-zero variances are skipped here, so they neither run an UPDATE nor get a
                    // history row.
                    if (creditOccupancyDto != null && !CreditFieldsAllZero(item))//只有sql里占用金额修补了而且不等于零时才更新
                    {
                        UpdateCreditValue(item, creditOccupancyDto.ID, dbsession, operationType);

                        string DtoName = string.Empty;
                        object VoucherID = null;
                        if (dto != null)
                        {
                            DtoName = dto.GetType().Name;
                            VoucherID = dto.ID;
                        }
                        else if (oldDto != null)
                        {
                            DtoName = oldDto.GetType().Name;
                            VoucherID = oldDto.ID;
                        }
                        // History SQL is only collected inside the loop and executed after it. If
                        // any UpdateCreditValue throws, no history is written for this call,
                        // although the updates before it have already been executed in the
                        // session.
                        sbInsertHistorySQL.AppendLine(GetBatchInsertSQl(item, dto == null ? oldDto : dto, operationType, DtoName, VoucherID));
                    }
                }



                // Restores the edit wording on the shared operationType after the history text has
                // been built with it.
                if (operationType.Code == "Edit")
                {
                    operationType.Name = "修改";
                }

                if (sbInsertHistorySQL.Length > 0)
                {
                    dbsession.executeNonQuery(sbInsertHistorySQL.ToString());
                }

                if (sbUpdateSQL.Length > 0)
                {
                    dbsession.executeNonQuery(sbUpdateSQL.ToString());
                }
            }

            #endregion
        }

        /// <summary>
        /// sql里占用金额修补后，传过来的DTO所有赊销字段全为0
        /// 那来没必要更新了，而且更新了也是更新成0
        /// 所以加了这个判断
        /// </summary>
        /// <param name="creditOccupancyDTO"></param>
        /// <returns></returns>
        private bool CreditFieldsAllZero(CreditOccupancyDTO creditOccupancyDTO)
        {
            // Null counts as zero through GetValueOrDefault. The result is true only when all
            // fourteen amounts are zero, so a DTO with only OrderUnOutAmountForAudit = 5 returns
            // false.
            return (creditOccupancyDTO.OrderUnOutAmount.GetValueOrDefault() == 0
                 && creditOccupancyDTO.OrderUnOutAmountForAudit.GetValueOrDefault() == 0
                 && creditOccupancyDTO.OutUnSettleAmount.GetValueOrDefault() == 0
                 && creditOccupancyDTO.OutUnSettleAmountForAudit.GetValueOrDefault() == 0
                 && creditOccupancyDTO.SaleSettleAmount.GetValueOrDefault() == 0
                 && creditOccupancyDTO.SaleSettleAmountForAudit.GetValueOrDefault() == 0
                 && creditOccupancyDTO.ReceiveUnCancelAmount.GetValueOrDefault() == 0
                 && creditOccupancyDTO.ReceiveUnCancelAmountForAudit.GetValueOrDefault() == 0
                 && creditOccupancyDTO.IncomeUnSettleAmount.GetValueOrDefault() == 0
                 && creditOccupancyDTO.IncomeUnSettleAmountForAudit.GetValueOrDefault() == 0
                 && creditOccupancyDTO.ExpenseSettleAmount.GetValueOrDefault() == 0
                 && creditOccupancyDTO.ExpenseSettleAmountForAudit.GetValueOrDefault() == 0
                 && creditOccupancyDTO.RetailOrderSettleAmount.GetValueOrDefault() == 0
                 && creditOccupancyDTO.RetailOrderSettleAmountForAudit.GetValueOrDefault() == 0
                );
        }

        /// <summary>
        /// 更新赊销额度
        /// </summary>
        /// <param name="creditOccupancyDTOVariantValue">赊销占用金额</param>
        /// <param name="idCreditOccupancyDto">赊销占用ID</param>
        /// <param name="dbsession">数据库访问</param>
        private void UpdateCreditValue(CreditOccupancyDTO creditOccupancyDTOVariantValue, object idCreditOccupancyDto, DBSession dbsession, EnumItem operationType)
        {
            // Builds 'col = ISNULL(col, 0) + delta' only for non-zero deltas, so untouched columns
            // are not rewritten. A delta of -200 on a stored 500 leaves 300, and a stored null
            // plus 50 becomes 50.
            List<string> listSetSQL = new List<string>();
            string SetSQL = @" UPDATE SA_CreditOccupancy SET ";

            if (creditOccupancyDTOVariantValue.OrderUnOutAmount.GetValueOrDefault() != 0)
            {
                listSetSQL.Add("orderunoutamount" + " = (ISNULL(orderunoutamount, 0) + " + creditOccupancyDTOVariantValue.OrderUnOutAmount.GetValueOrDefault().ToString() + ")");
            }

            if (creditOccupancyDTOVariantValue.OrderUnOutAmountForAudit.GetValueOrDefault() != 0)
            {
                listSetSQL.Add("orderUnOutAmountForAudit" + " = (ISNULL(orderUnOutAmountForAudit, 0) + " + creditOccupancyDTOVariantValue.OrderUnOutAmountForAudit.GetValueOrDefault().ToString() + ")");
            }

            if (creditOccupancyDTOVariantValue.OutUnSettleAmount.GetValueOrDefault() != 0)
            {
                listSetSQL.Add("outunsettleamount" + " = (ISNULL(outunsettleamount, 0) + " + creditOccupancyDTOVariantValue.OutUnSettleAmount.GetValueOrDefault().ToString() + ")");
            }

            if (creditOccupancyDTOVariantValue.OutUnSettleAmountForAudit.GetValueOrDefault() != 0)
            {
                listSetSQL.Add("outUnSettleAmountForAudit" + " = (ISNULL(outUnSettleAmountForAudit, 0) + " + creditOccupancyDTOVariantValue.OutUnSettleAmountForAudit.GetValueOrDefault().ToString() + ")");
            }

            if (creditOccupancyDTOVariantValue.SaleSettleAmount.GetValueOrDefault() != 0)
            {
                listSetSQL.Add("salesettleamount" + " = (ISNULL(salesettleamount, 0) + " + creditOccupancyDTOVariantValue.SaleSettleAmount.GetValueOrDefault().ToString() + ")");
            }

            if (creditOccupancyDTOVariantValue.SaleSettleAmountForAudit.GetValueOrDefault() != 0)
            {
                listSetSQL.Add("saleSettleAmountForAudit" + " = (ISNULL(saleSettleAmountForAudit, 0) + " + creditOccupancyDTOVariantValue.SaleSettleAmountForAudit.GetValueOrDefault().ToString() + ")");
            }

            if (creditOccupancyDTOVariantValue.ReceiveUnCancelAmount.GetValueOrDefault() != 0)
            {
                listSetSQL.Add("receiveuncancelamount" + " = (ISNULL(receiveuncancelamount, 0) + " + creditOccupancyDTOVariantValue.ReceiveUnCancelAmount.GetValueOrDefault().ToString() + ")");
            }

            if (creditOccupancyDTOVariantValue.ReceiveUnCancelAmountForAudit.GetValueOrDefault() != 0)
            {
                listSetSQL.Add("receiveUnCancelAmountForAudit" + " = (ISNULL(receiveUnCancelAmountForAudit, 0) + " + creditOccupancyDTOVariantValue.ReceiveUnCancelAmountForAudit.GetValueOrDefault().ToString() + ")");
            }

            if (creditOccupancyDTOVariantValue.IncomeUnSettleAmount.GetValueOrDefault() != 0)
            {
                listSetSQL.Add("incomeunsettleamount" + " = (ISNULL(incomeunsettleamount, 0) + " + creditOccupancyDTOVariantValue.IncomeUnSettleAmount.GetValueOrDefault().ToString() + ")");
            }

            if (creditOccupancyDTOVariantValue.IncomeUnSettleAmountForAudit.GetValueOrDefault() != 0)
            {
                listSetSQL.Add("incomeUnSettleAmountForAudit" + " = (ISNULL(incomeUnSettleAmountForAudit, 0) + " + creditOccupancyDTOVariantValue.IncomeUnSettleAmountForAudit.GetValueOrDefault().ToString() + ")");
            }

            if (creditOccupancyDTOVariantValue.ExpenseSettleAmount.GetValueOrDefault() != 0)
            {
                listSetSQL.Add("expenseSettleAmount" + " = (ISNULL(expenseSettleAmount, 0) + " + creditOccupancyDTOVariantValue.ExpenseSettleAmount.GetValueOrDefault().ToString() + ")");
            }

            if (creditOccupancyDTOVariantValue.ExpenseSettleAmountForAudit.GetValueOrDefault() != 0)
            {
                listSetSQL.Add("expenseSettleAmountForAudit" + " = (ISNULL(expenseSettleAmountForAudit, 0) + " + creditOccupancyDTOVariantValue.ExpenseSettleAmountForAudit.GetValueOrDefault().ToString() + ")");
            }

            if (creditOccupancyDTOVariantValue.RetailOrderSettleAmount.GetValueOrDefault() != 0)
            {
                listSetSQL.Add("retailOrderSettleAmount" + " = (ISNULL(retailOrderSettleAmount, 0) + " + creditOccupancyDTOVariantValue.RetailOrderSettleAmount.GetValueOrDefault().ToString() + ")");
            }

            if (creditOccupancyDTOVariantValue.RetailOrderSettleAmountForAudit.GetValueOrDefault() != 0)
            {
                listSetSQL.Add("retailOrderSettleAmountForAudit" + " = (ISNULL(retailOrderSettleAmountForAudit, 0) + " + creditOccupancyDTOVariantValue.RetailOrderSettleAmountForAudit.GetValueOrDefault().ToString() + ")");
            }

            // When no delta is non-zero, no SQL is issued at all.
            if (listSetSQL.Count <= 0)
            {
                return;
            }

            // Join already puts commas between the parts; Trim only strips a stray comma or space
            // at either end.
            SetSQL += " " + String.Join(",", listSetSQL).Trim(", ".ToCharArray());

            string creditSql = string.Empty;
            // The base WHERE targets the occupancy row by id, and the limit conditions below are
            // appended to it.
            string creditWhere = @" WHERE 1 = 1 AND SA_CreditOccupancy.id = '" + (idCreditOccupancyDto != null ? idCreditOccupancyDto.ToString() : null) + "' ";
            // Here isControlBySave is true only for the occasion value SAVE.
            bool isControlBySave = (SCMCredit.CreditControlOccasion == "SAVE") ? true : false;

            // A limit is enforced on customer rows when customer credit control is on in
            // Forbiddance mode, for an audit operation or under save-time control. The UPDATE then
            // joins AA_Partner and also requires the projected occupation to stay within
            // saleCreditLine. A null line makes the CASE yield 0 against ISNULL 0, so no limit
            // applies.
            if (creditOccupancyDTOVariantValue.Idcustomer != null && SCMCredit.IsCustomerCreditControl == true && (SCMCredit.GetCustomerCreditControlingMode() == SCMEnum.CreditControlMode.Forbiddance))
            {
                if ((operationType.Code.ToLower() == "audit" || isControlBySave) || isControlBySave)
                {
                    creditSql = @"
                        FROM SA_CreditOccupancy
	                        INNER JOIN AA_Partner ON AA_Partner.id = SA_CreditOccupancy.idcustomer ";
                    // Example with only orders enabled under save control: a stored
                    // orderunoutamount of 700, a delta of 400 and a line of 1000 give 0 + (700 +
                    // 400) = 1100 > 1000. The WHERE fails, no row is updated, and the exception
                    // below is raised.
                    creditWhere = creditWhere + " AND (CASE " +
@"
                                        WHEN AA_Partner.saleCreditLine IS NULL
                                            THEN 0
                                        ELSE (" + GetCreditOccupationVarianceValue(creditOccupancyDTOVariantValue, isControlBySave) + @")
                                        END ) <= ISNULL(AA_Partner.saleCreditLine, 0) ";
                }
            }

            // The clerk counterpart uses salesman credit control and its Forbiddance mode, joins
            // AA_Person, and checks the projected occupation against creditQuantity.
            if (creditOccupancyDTOVariantValue.Idclerk != null && SCMCredit.IsSalerCreditControl == true && (SCMCredit.GetSaleManCreditControlingMode() == SCMEnum.CreditControlMode.Forbiddance))
            {
                if ((operationType.Code.ToLower() == "audit" || isControlBySave) || isControlBySave)
                {
                    creditSql = @"
                        FROM SA_CreditOccupancy
	                        INNER JOIN AA_Person ON AA_Person.id = SA_CreditOccupancy.idclerk ";
                    creditWhere = creditWhere + " AND (CASE " +
@"
                                        WHEN AA_Person.creditQuantity IS NULL
                                            THEN 0
                                        ELSE (" + GetCreditOccupationVarianceValue(creditOccupancyDTOVariantValue, isControlBySave) + @")
                                        END ) <= ISNULL(AA_Person.creditQuantity, 0) ";
                }
            }

            if (!CreditFieldsAllZero(creditOccupancyDTOVariantValue))//只有sql里占用金额修补了而且不等于零时才更新
            {
                string updateSQL = SetSQL + creditSql + creditWhere;

                int res = dbsession.executeNonQuery(updateSQL);

                // Zero affected rows means either the id matched nothing or the limit condition
                // failed. Either way, BusinessException SCM_Write_CreditValue aborts the caller's
                // loop.
                if (res <= 0)
                {
                    throw new BusinessException("SCM_Write_CreditValue");
                }
            }
        }

        /// <summary>
        /// 获取拼接的赊销占用变化值SQL
        /// </summary>
        /// <param name="creditOccupancyDTOVariantValue"></param>
        /// <param name="isControlBySave"></param>
        /// <returns></returns>
        private string GetCreditOccupationVarianceValue(CreditOccupancyDTO creditOccupancyDTOVariantValue, bool isControlBySave)
        {
            // Builds the projected occupation after this change as stored plus delta for each
            // enabled kind, with column and delta chosen by isControlBySave. It starts from ' 0 '
            // so that each term can begin with its operator.
            string creditOccupationSql = " 0 ";
            if (SCMCredit.IsOrderedButNoSend)
            {
                creditOccupationSql = creditOccupationSql + (isControlBySave ? " + (ISNULL(orderunoutamount, 0) + " + creditOccupancyDTOVariantValue.OrderUnOutAmount.GetValueOrDefault().ToString() + ")" : " + (ISNULL(orderUnOutAmountForAudit, 0) + " + creditOccupancyDTOVariantValue.OrderUnOutAmountForAudit.GetValueOrDefault().ToString() + ")");
            }

            if (SCMCredit.IsSendedButNoBalance)
            {
                creditOccupationSql = creditOccupationSql + (isControlBySave ? " + (ISNULL(outunsettleamount, 0) + " + creditOccupancyDTOVariantValue.OutUnSettleAmount.GetValueOrDefault().ToString() + ")" : " + (ISNULL(outUnSettleAmountForAudit, 0) + " + creditOccupancyDTOVariantValue.OutUnSettleAmountForAudit.GetValueOrDefault().ToString() + ")");
            }

            if (SCMCredit.IsReceivableAccount)
            {
                creditOccupationSql = creditOccupationSql + (isControlBySave ? " + (ISNULL(salesettleamount, 0) + " + creditOccupancyDTOVariantValue.SaleSettleAmount.GetValueOrDefault().ToString() + ")" : " + (ISNULL(saleSettleAmountForAudit, 0) + " + creditOccupancyDTOVariantValue.SaleSettleAmountForAudit.GetValueOrDefault().ToString() + ")");
            }

            if (SCMCredit.IsRevenueBill)
            {
                creditOccupationSql = creditOccupationSql + (isControlBySave ? " + (ISNULL(incomeunsettleamount, 0) + " + creditOccupancyDTOVariantValue.IncomeUnSettleAmount.GetValueOrDefault().ToString() + ")" : " + (ISNULL(incomeUnSettleAmountForAudit, 0) + " + creditOccupancyDTOVariantValue.IncomeUnSettleAmountForAudit.GetValueOrDefault().ToString() + ")");
            }

            // Prepayment and expense amounts lower the occupation, while order, delivery,
            // receivable, revenue and retail amounts raise it. With orders and prepay enabled, a
            // stored order of 700 with delta 100 and a stored prepay of 300 with delta 0 give 0 +
            // (700 + 100) - (300 + 0) = 500.
            if (SCMCredit.IsPrepay)
            {
                creditOccupationSql = creditOccupationSql + (isControlBySave ? " - (ISNULL(receiveuncancelamount, 0) + " + creditOccupancyDTOVariantValue.ReceiveUnCancelAmount.GetValueOrDefault().ToString() + ")" : " - (ISNULL(receiveUnCancelAmountForAudit, 0) + " + creditOccupancyDTOVariantValue.ReceiveUnCancelAmountForAudit.GetValueOrDefault().ToString() + ")");
            }

            if (SCMCredit.IsExpenseBill)
            {
                creditOccupationSql = creditOccupationSql + (isControlBySave ? " - (ISNULL(expenseSettleAmount, 0) + " + creditOccupancyDTOVariantValue.ExpenseSettleAmount.GetValueOrDefault().ToString() + ")" : " - (ISNULL(expenseSettleAmountForAudit, 0) + " + creditOccupancyDTOVariantValue.ExpenseSettleAmountForAudit.GetValueOrDefault().ToString() + ")");
            }

            if (SCMCredit.IsRetailOrder)
            {
                creditOccupationSql = creditOccupationSql + (isControlBySave ? " + (ISNULL(retailOrderSettleAmount, 0) + " + creditOccupancyDTOVariantValue.RetailOrderSettleAmount.GetValueOrDefault().ToString() + ")" : " + (ISNULL(retailOrderSettleAmountForAudit, 0) + " + creditOccupancyDTOVariantValue.RetailOrderSettleAmountForAudit.GetValueOrDefault().ToString() + ")");
            }
            return creditOccupationSql;
        }

        /// <summary>
        /// 获取赊销变化的值，批量Batch插入赊销历史
        /// </summary>
        /// <param name="creditOccupancyDTO"></param>
        /// <param name="dto"></param>
        /// <param name="operationType"></param>
        /// <param name="VoucherName"></param>
        /// <param name="VoucherID"></param>
        /// <returns></returns>
        private string GetBatchInsertSQl(CreditOccupancyDTO creditOccupancyDTO, Ufida.T.EAP.Domains.DTO dto, EnumItem operationType, string VoucherName, object VoucherID)
        {
            // Uses the document's Code as the voucher code and otherwise defers to the string
            // overload.
            return GetBatchInsertSQl(creditOccupancyDTO, dto.Code, operationType, VoucherName, VoucherID);
        }

        /// <summary>
        /// 获取赊销变化的值，批量Batch插入赊销历史
        /// </summary>
        /// <param name="creditOccupancyDTO"></param>
        /// <param name="voucherCode"></param>
        /// <param name="operationType"></param>
        /// <param name="VoucherName"></param>
        /// <param name="VoucherID"></param>
        /// <returns></returns>
        private string GetBatchInsertSQl(CreditOccupancyDTO creditOccupancyDTO, string voucherCode, EnumItem operationType, string VoucherName, object VoucherID)
        {
            // Produces one INSERT statement ending in ';' so that many can run in one batch. The
            // column list and the appended values must stay in the same order: owner ids,
            // operation name, voucher code, date, seven save-time amounts, seven audit amounts,
            // DtoName and VoucherID.
            StringBuilder sbSQL = new StringBuilder();
            sbSQL.Append(" insert into SA_CreditOccupancyHistory ([idcustomer], [idclerk], [operationType], [voucherCode], [updated], [orderunoutamount], [outunsettleamount], [salesettleamount], [receiveuncancelamount], [incomeunsettleamount], [expenseSettleAmount], [retailOrderSettleAmount],  [orderunoutamountForAudit], [outunsettleamountForAudit], [salesettleamountForAudit], [receiveuncancelamountForAudit], [incomeunsettleamountForAudit], [expenseSettleAmountForAudit],[retailOrderSettleAmountForAudit], [DtoName],VoucherID)");

            sbSQL.Append(" values(");
            // A missing or empty owner id becomes SQL NULL; a present id is written unquoted.
            sbSQL.Append((creditOccupancyDTO.Idcustomer == null || creditOccupancyDTO.Idcustomer.ToString().Equals(string.Empty)) ? "NULL" : creditOccupancyDTO.Idcustomer);
            sbSQL.Append(" ,");
            sbSQL.Append((creditOccupancyDTO.Idclerk == null || creditOccupancyDTO.Idclerk.ToString().Equals(string.Empty)) ? "NULL" : creditOccupancyDTO.Idclerk);
            sbSQL.Append(" ,'");
            sbSQL.Append(GetInsertValue(operationType.Name));
            sbSQL.Append("','");
            // Single quotes in the voucher code are doubled inside the quoted literal, so a code
            // A'1 is stored as A'1.
            sbSQL.Append(GetInsertValue((voucherCode).Replace("'", "''")));
            sbSQL.Append("',"); ;//单据编码
            // The history date is the current system date without a time part, not the document
            // date.
            sbSQL.Append(TPDateTime.ToSQL(System.DateTime.Now, TPDateTime.ToSQLStyle.DateOnly));//历史记录插入系统时间
            sbSQL.Append(",");
            // These are the variance values, not the totals. A null amount goes in as SQL null
            // through GetInsertValue.
            sbSQL.Append(GetInsertValue(creditOccupancyDTO.OrderUnOutAmount));
            sbSQL.Append(" ,");
            sbSQL.Append(GetInsertValue(creditOccupancyDTO.OutUnSettleAmount));
            sbSQL.Append(" ,");
            sbSQL.Append(GetInsertValue(creditOccupancyDTO.SaleSettleAmount));
            sbSQL.Append(" ,");
            sbSQL.Append(GetInsertValue(creditOccupancyDTO.ReceiveUnCancelAmount));
            sbSQL.Append(" ,");
            sbSQL.Append(GetInsertValue(creditOccupancyDTO.IncomeUnSettleAmount));
            sbSQL.Append(" ,");
            sbSQL.Append(GetInsertValue(creditOccupancyDTO.ExpenseSettleAmount));
            sbSQL.Append(" ,");

            //零售单-已下发未结算信用额度
            sbSQL.Append(GetInsertValue(creditOccupancyDTO.RetailOrderSettleAmount));
            sbSQL.Append(" ,");

            sbSQL.Append(GetInsertValue(creditOccupancyDTO.OrderUnOutAmountForAudit));
            sbSQL.Append(" ,");
            sbSQL.Append(GetInsertValue(creditOccupancyDTO.OutUnSettleAmountForAudit));
            sbSQL.Append(" ,");
            sbSQL.Append(GetInsertValue(creditOccupancyDTO.SaleSettleAmountForAudit));
            sbSQL.Append(" ,");
            sbSQL.Append(GetInsertValue(creditOccupancyDTO.ReceiveUnCancelAmountForAudit));
            sbSQL.Append(" ,");
            sbSQL.Append(GetInsertValue(creditOccupancyDTO.IncomeUnSettleAmountForAudit));
            sbSQL.Append(" ,");
            sbSQL.Append(GetInsertValue(creditOccupancyDTO.ExpenseSettleAmountForAudit));
            sbSQL.Append(" ,");

            sbSQL.Append(GetInsertValue(creditOccupancyDTO.RetailOrderSettleAmountForAudit));
            sbSQL.Append(" ,");

            // VoucherName is quoted, while VoucherID is written unquoted through its ToString.
            sbSQL.Append("'" + VoucherName + "'");
            sbSQL.Append(" ,");
            sbSQL.Append(VoucherID.ToString());
            sbSQL.Append(");");

            return sbSQL.ToString();
        }

        /// <summary>
        /// Returns the text null for a null value, so the StringBuilder writes SQL null. Any other
        /// value is appended through its ToString, so 12.50m becomes 12.50.
        /// </summary>
        private object GetInsertValue(object value)
        {
            if (value == null)
            {
                return "null";
            }

            return value;
        }

        /// <summary>
        /// Null gives an empty string. Otherwise single quotes are doubled for use inside a quoted
        /// SQL literal, so a'b becomes a''b.
        /// </summary>
        private static string EscapeSqlString(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            return value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Sets every save-time and audit amount to 0. CreditFieldsAllZero reports true on a DTO
        /// fresh from here.
        /// </summary>
        private void InitCreditFields(CreditOccupancyDTO creditDTO)
        {
            creditDTO.OrderUnOutAmount = 0;
            creditDTO.OutUnSettleAmount = 0;
            creditDTO.SaleSettleAmount = 0;
            creditDTO.ReceiveUnCancelAmount = 0;
            creditDTO.IncomeUnSettleAmount = 0;
            creditDTO.ExpenseSettleAmount = 0;

            creditDTO.OrderUnOutAmountForAudit = 0;
            creditDTO.OutUnSettleAmountForAudit = 0;
            creditDTO.SaleSettleAmountForAudit = 0;
            creditDTO.ReceiveUnCancelAmountForAudit = 0;
            creditDTO.IncomeUnSettleAmountForAudit = 0;
            creditDTO.ExpenseSettleAmountForAudit = 0;

            //零售单-已下发未结算信用额度
            creditDTO.RetailOrderSettleAmount = 0;
            creditDTO.RetailOrderSettleAmountForAudit = 0;
        }

        /// <summary>
        /// 赊销额度查询预警数量
        /// </summary>
        /// <returns>预警数量</returns>
        public int GetWarningCount(ForcastWarningQuery c)
        {
            // Counts customers whose warning balance is negative. It uses the same per-row option
            // columns and percentage formula as the paging branch of GetWarningDataSql, but
            // without the overdue column or paging. It returns 0 when the MP option
            // CreditExceedWarning is "0".
            string strSelectFields = c.SelectFields;
            string strOrderByFields = c.OrderByFields;
            StringBuilder sbWhereSql = new StringBuilder();

            bool isControlBySave = (SCMCredit.CreditControlOccasion == "AUDIT") ? false : true;
            DateTime loginDate = SCMDate.GetLoginDate();
            IAccountOptionService accountService = ServiceFactory.getService() as IAccountOptionService;
            AccInformationDTO isCreditWarningDTO = accountService.GetAccountInfo("MP", "CreditExceedWarning");

            int iCount = 0;
            if (isCreditWarningDTO.Value == "0")
            {
                return iCount;
            }

            // Brace tokens are rewritten by SCMSQL.ReplaceCreditItemSqlForAudit according to
            // isControlBySave. Negative order and receipt amounts are read as 0, as in the warning
            // list.
            string sql = @" select case when {OrderUnOutAmountForAudit} < 0 then 0 else {OrderUnOutAmountForAudit} end  as orderunoutamount,{OutUnSettleAmountForAudit} as outunsettleamount,
                                {SaleSettleAmountForAudit} as salesettleamount, {IncomeUnSettleAmountForAudit} as incomeunsettleamount,
                                case when isnull({ReceiveUnCancelAmountForAudit},0) < 0 then 0 else isnull({ReceiveUnCancelAmountForAudit},0) end   as receiveuncancelamount ,
                                isnull({ExpenseSettleAmountForAudit},0)  as expenseSettleAmount ,
                                isnull({RetailOrderSettleAmountForAudit},0)  as retailOrderSettleAmount ,";

            sbWhereSql.AppendLine(SCMSQL.ReplaceCreditItemSqlForAudit(sql, isControlBySave));
            sbWhereSql.AppendLine("isnull(AA_Partner.SaleCreditLine,0) as saleCreditLine,");
            sbWhereSql.AppendLine(" (select value from EAP_AccInformation where Name='IsOrderedButNoSend') as IsOrderedButNoSend,");
            sbWhereSql.AppendLine("(select value from EAP_AccInformation where Name='IsSendedButNoBalance') as IsSendedButNoBalance,");
            sbWhereSql.AppendLine("(select value from EAP_AccInformation where Name='IsPrepay') as IsPrepay,");
            sbWhereSql.AppendLine("(select value from EAP_AccInformation where Name='IsRevenueBill') as IsRevenueBill,");
            sbWhereSql.AppendLine("(select value from EAP_AccInformation where Name='IsReceivableAccount') as IsReceivableAccount");
            sbWhereSql.AppendLine(",(select value from EAP_AccInformation where Name='IsExpenseBill') as IsExpenseBill");
            sbWhereSql.AppendLine(",(select value from EAP_AccInformation where Name='IsRetailOrder') as IsRetailOrder");

            sbWhereSql.AppendLine("from SA_CreditOccupancy");
            sbWhereSql.AppendLine("inner join AA_Partner on SA_CreditOccupancy.idcustomer=AA_Partner.id");//关联往来单位
            sbWhereSql.AppendLine("left join AA_Person on AA_Person.id=AA_Partner.IdsaleMan");
            sbWhereSql.AppendLine("left join AA_Department on AA_Department.id=AA_Partner.IdsaleDepartment");
            sbWhereSql.AppendLine("where AA_Partner.SaleCreditLine is not null");

            // When the row-permission string for the key passed is non-empty, it restricts
            // idcustomer through an IN clause; an empty string means no restriction.
            string rowAuth = SCMAuth.GetRowAuth("75");
            if (!String.IsNullOrEmpty(rowAuth))
            {
                sbWhereSql.AppendLine(" and SA_CreditOccupancy.idcustomer in (" + rowAuth + " ) ");
            }

            StringBuilder sb = new StringBuilder();
            // The inner select becomes a derived table so that its aliases, such as saleCreditLine
            // and the option flags, can be used in the outer WHERE.
            sb.AppendLine("Select count(*) from (" + sbWhereSql.ToString() + ") as tmpTable");

            int warningPercentage = (string.IsNullOrEmpty(SCMOption.GetAccValue("MP", "CreditExceedWarningPercentage")) ? 100 : Convert.ToInt32(SCMOption.GetAccValue("MP", "CreditExceedWarningPercentage")));
            sb.AppendLine(@" where ((saleCreditLine * " + warningPercentage.ToString() + @"/100)
                                    -case when IsOrderedButNoSend=1 then orderunoutamount else 0 end
                                    -case when IsSendedButNoBalance=1 then  outunsettleamount else 0 end
                                    +case when IsPrepay=1 then  receiveuncancelamount else 0 end
                                    +case when IsExpenseBill =1 then  expenseSettleAmount else 0 end
                                    -case when IsRevenueBill=1 then  incomeunsettleamount else 0 end
                                    -case when IsReceivableAccount=1 then  salesettleamount else 0 end
                                    -case when IsRetailOrder =1 then  retailOrderSettleAmount else 0 end
                                )<0");
            // count(*) returns an int, which the direct cast relies on.
            iCount = (int)DBSessionFactory.getDBSession().findValue(sb.ToString());
            return iCount;
        }

        /// <summary>
        /// Same count as the query-object overload, plus an optional extra condition appended after
        /// ' and '.
        /// </summary>
        public int GetWarningCount(string whereOql)
        {
            StringBuilder sbWhereSql = new StringBuilder();
            bool isControlBySave = (SCMCredit.CreditControlOccasion == "AUDIT") ? false : true;
            DateTime loginDate = SCMDate.GetLoginDate();
            IAccountOptionService accountService = ServiceFactory.getService() as IAccountOptionService;
            AccInformationDTO isCreditWarningDTO = accountService.GetAccountInfo("MP", "CreditExceedWarning");

            int iCount = 0;
            if (isCreditWarningDTO.Value == "0")
            {
                return iCount;
            }

            string sql = @" select case when {OrderUnOutAmountForAudit} < 0 then 0 else {OrderUnOutAmountForAudit} end  as orderunoutamount,{OutUnSettleAmountForAudit} as outunsettleamount,
                                {SaleSettleAmountForAudit} as salesettleamount, {IncomeUnSettleAmountForAudit} as incomeunsettleamount,
                                case when isnull({ReceiveUnCancelAmountForAudit},0) < 0 then 0 else isnull({ReceiveUnCancelAmountForAudit},0) end   as receiveuncancelamount ,
                                isnull({ExpenseSettleAmountForAudit},0)  as expenseSettleAmount ,
                                isnull({RetailOrderSettleAmountForAudit},0)  as retailOrderSettleAmount ,";

            sbWhereSql.AppendLine(SCMSQL.ReplaceCreditItemSqlForAudit(sql, isControlBySave));
            sbWhereSql.AppendLine("isnull(AA_Partner.SaleCreditLine,0) as saleCreditLine,");
            sbWhereSql.AppendLine(" (select value from EAP_AccInformation where Name='IsOrderedButNoSend') as IsOrderedButNoSend,");
            sbWhereSql.AppendLine("(select value from EAP_AccInformation where Name='IsSendedButNoBalance') as IsSendedButNoBalance,");
            sbWhereSql.AppendLine("(select value from EAP_AccInformation where Name='IsPrepay') as IsPrepay,");
            sbWhereSql.AppendLine("(select value from EAP_AccInformation where Name='IsRevenueBill') as IsRevenueBill,");
            sbWhereSql.AppendLine("(select value from EAP_AccInformation where Name='IsReceivableAccount') as IsReceivableAccount");
            sbWhereSql.AppendLine(",(select value from EAP_AccInformation where Name='IsExpenseBill') as IsExpenseBill");
            sbWhereSql.AppendLine(",(select value from EAP_AccInformation where Name='IsRetailOrder') as IsRetailOrder");
            sbWhereSql.AppendLine("from SA_CreditOccupancy");
            sbWhereSql.AppendLine("inner join AA_Partner on SA_CreditOccupancy.idcustomer=AA_Partner.id");//关联往来单位
            sbWhereSql.AppendLine("left join AA_Person on AA_Person.id=AA_Partner.IdsaleMan");
            sbWhereSql.AppendLine("left join AA_Department on AA_Department.id=AA_Partner.IdsaleDepartment");
            sbWhereSql.AppendLine("where AA_Partner.SaleCreditLine is not null");

            string rowAuth = SCMAuth.GetRowAuth("75");
            if (!String.IsNullOrEmpty(rowAuth))
            {
                sbWhereSql.AppendLine(" and SA_CreditOccupancy.idcustomer in (" + rowAuth + " ) ");
            }

            if (!string.IsNullOrEmpty(whereOql))
            {
                sbWhereSql.AppendLine(" and  " + whereOql + " ");
            }
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Select count(*) from (" + sbWhereSql.ToString() + ") as tmpTable");
            int warningPercentage = (string.IsNullOrEmpty(SCMOption.GetAccValue("MP", "CreditExceedWarningPercentage")) ? 100 : Convert.ToInt32(SCMOption.GetAccValue("MP", "CreditExceedWarningPercentage")));
            sb.AppendLine(@" where ((saleCreditLine * " + warningPercentage.ToString() + @"/100) 
                                    -case when IsOrderedButNoSend=1 then orderunoutamount else 0 end
                                    -case when IsSendedButNoBalance=1 then  outunsettleamount else 0 end
                                    +case when IsPrepay=1 then  receiveuncancelamount else 0 end
                                    +case when IsExpenseBill =1 then  expenseSettleAmount else 0 end
                                    -case when IsRevenueBill=1 then  incomeunsettleamount else 0 end
                                    -case when IsReceivableAccount=1 then  salesettleamount else 0 end
                                    -case when IsRetailOrder =1 then  retailOrderSettleAmount else 0 end
                                )<0");
            iCount = (int)DBSessionFactory.getDBSession().findValue(sb.ToString());
            return iCount;
        }

        /// <summary>
        /// 赊销额度查询预警
        /// </summary>
        /// <returns></returns>
        public UFTable FindWarning(ForcastWarningQuery c)
        {
            // In message-pattern mode, the stored search plan is turned into SQL, and its Customer
            // and Clerk names are renamed to the joined tables AA_Partner and AA_Person.
            string strSelectFields = c.SelectFields;
            string strOrderByFields = c.OrderByFields;
            string strWhere = string.Empty;
            string strdateTimeWhere = string.Empty;
            //消息模式查询
            if (c.IsMessagePattern && c.SearchPlanInfoForMessage != null)
            {
                //消息中心传过来的MsgPatternWhereSqlPart内容
                strWhere = (ServiceFactory.getService() as ISearchService).GetSearchPlanSQLWhere(c.SearchPlanInfoForMessage);
                // The rename replaces the word wherever it appears, so 'Customer.Code' becomes
                // 'AA_Partner.Code'.
                strWhere = strWhere.Contains("Customer.") ? strWhere = strWhere.Replace("Customer", "AA_Partner") : strWhere;
                strWhere = strWhere.Contains("Clerk.") ? strWhere = strWhere.Replace("Clerk", "AA_Person") : strWhere;
                if (c.SearchPlanInfoForMessage.SearchPlanItems["QueryDate"] != null)
                { 
                    // A QueryDate begin value becomes a maturity condition: DATEDIFF >= 0 keeps
                    // maturities on or before that date. It is passed as msgSpecialWhereSql for
                    // the {0} slot of the pattern SQL, with its quotes doubled.
                    string strValue = c.SearchPlanInfoForMessage.SearchPlanItems["QueryDate"].BeginValue;
                    if (!String.IsNullOrEmpty(strValue))
                    {
                        strdateTimeWhere = " and DATEDIFF(day ,recivingMaturity,'"+ EscapeSqlString(strValue) +"')>=0";
                    }
                }
            }                 
            string sql = GetWarningDataSql(c.OrderByFields, strWhere, strdateTimeWhere,true,false);
            if (string.IsNullOrEmpty(sql))
            {
                return new UFTable();
            }
            // RecordEntity indexes are zero-based and inclusive, so BeginIndex 0 and EndIndex 19
            // keep RowNumber 1 to 20.
            sql = string.Format(@"with CTE as ({0}) select * from CTE where RowNumber  BETWEEN {1}  AND {2}", sql, c.RecordEntity.BeginIndex + 1, c.RecordEntity.EndIndex + 1);
            return DBSessionFactory.getDBSession().findTable(sql);
        }

        /// <summary>
        /// Runs four repair procedures in one batch, in order: SA save, SA audit, then ARAP save
        /// and audit. What they recompute is defined in the database.
        /// </summary>
        public void RebuildCredit()
        {

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine("EXEC [SA_SP_RepairCreditForSave];");
            sbSql.AppendLine("EXEC [SA_SP_RepairCreditForAudit];");
            sbSql.AppendLine("EXEC [ARAP_SP_RepairCreditForSave];");
            sbSql.AppendLine("EXEC [ARAP_SP_RepairCreditForAudit];");
            DBSessionFactory.getDBSession().executeNonQuery(sbSql.ToString());
        }

        public CreditOccupancyDTO FindBySettleCustomerId(object idSettleCustomer)
        {
            // Matches only the customer column and quotes the id into OQL; it returns the first
            // row or null.
            string oql = string.Format(" CreditOccupancyDTO.idCustomer='{0}'", idSettleCustomer);
            return FindCreditOccupyDTO(string.Empty, oql);
        }


        /// <summary>
        /// Returns the first match or null. An empty fields string is handed to the finder
        /// unchanged.
        /// </summary>
        public CreditOccupancyDTO FindCreditOccupyDTO(string fields,string whereOql)
        {
            IList list = CreditOccupancyBEHelper.Finder.FindList(fields, whereOql);
            if (list.Count > 0)
            {
                return list[0] as CreditOccupancyDTO;
            }

            return null;
        }

        /// <summary>
        /// 根据结算客户获取赊销占用额
        /// </summary>
        /// <param name="idSettleCustomer"></param>
        /// <returns></returns>
        public decimal? GetSettleCustomerCreditOccupy(object idSettleCustomer)
        {
            // Uses the same save-versus-audit rule as GetCreditValue(object): only the value AUDIT
            // selects the audit columns.
            CreditOccupancyDTO creditoccupydto = this.FindBySettleCustomerId(idSettleCustomer);
            bool isControlBySave = (SCMCredit.CreditControlOccasion == "AUDIT") ? false : true;
            return SaleOption.GetCreditValue(creditoccupydto, isControlBySave);
        }

        #region CC校验接口
        /// <summary>
        /// Answers how much retail credit a customer has left. The customer is looked up by id, or
        /// by code when the id is empty. Not found gives Code -1, and a null credit line gives
        /// success with IsNeedControl false. Any exception is logged and returned as Code -1 with
        /// its message.
        /// </summary>
        public ReturnSearchCreditInfoJson SearchCreditInfo(SearchParam parma)
        {
            _logger.Warn(string.Format("CC调用赊销查询接口：SearchCreditInfo{0}",JavaScriptSerializer.Serialize(parma)));
            ReturnSearchCreditInfoJson result = new ReturnSearchCreditInfoJson();
            try
            {                         
                string customerCode = parma.CustomerCode;
                string customerId = parma.CustomerId;
                ResultSearchCreditInfo resultInfo = new ResultSearchCreditInfo();
                DBSession dbSqlSession = DBSessionFactory.getDBSession();
                decimal? saleCreditLine = new decimal?(0);
                string selectSql = " select id,saleCreditLine,code from AA_PartnerEntity ";
                Dictionary<string, object> queryParameters = new Dictionary<string, object>();
                UFTable ufTable = null;
                // An id wins over a code, and a null code is searched as an empty string. Both
                // values travel as parameters.
                if (string.IsNullOrEmpty(customerId))
                {
                    selectSql = selectSql + " where code = @code ";
                    queryParameters.Add("@code", customerCode ?? string.Empty);
                }
                else
                {
                    selectSql = selectSql + " where id = @id ";
                    queryParameters.Add("@id", customerId);
                }

                ufTable = dbSqlSession.findTable(selectSql, queryParameters);
                if (ufTable.DataTable != null && ufTable.DataTable.Rows != null && ufTable.DataTable.Rows.Count > 0)
                {
                    if (!DBNull.Value.Equals(ufTable.DataTable.Rows[0]["id"]))
                    {
                        customerId = ufTable.DataTable.Rows[0]["id"].ToString();
                        if (!DBNull.Value.Equals(ufTable.DataTable.Rows[0]["SaleCreditLine"]))
                        {
                            saleCreditLine = Convert.ToDecimal(ufTable.DataTable.Rows[0]["SaleCreditLine"]);
                        }
                        else
                        {
                            resultInfo.IsNeedControl = false;
                            resultInfo.ControlType = "";
                            resultInfo.AccountPwd = "";
                            resultInfo.CreditQuote = null;
                            resultInfo.Remark = "";
                            result.Code = "1";
                            result.Message = "成功";
                            result.Exception = "null";
                            result.resultInfo = resultInfo;
                            return result;
                        }
                    }
                    else
                    {
                        result.Code = "-1";
                        result.Message = "失败";
                        result.Exception = "没有该往来单位，请检查数据！";
                        result.resultInfo = null;
                        return result;
                    }
                }
                else
                {
                    result.Code = "-1";
                    result.Message = "失败";
                    result.Exception = "没有该往来单位，请检查数据！";
                    result.resultInfo = null;
                    return result;
                }

                //信用控制是否启用 且已启用零售控制
                if (SCMCredit.IsCustomerCreditControl && SCMCredit.IsRetailOrder)
                {
                    //根据往来单位ID获取对应的占用金额
                    CreditOccupancyDTO creditoccupydto = this.FindByCustomerId(customerId);
                    // Control applies only when customer credit control and retail control are
                    // both on and the range covers the credit line, meaning CreditLine or Both.
                    // The password is sent lower-cased, and only in Password mode.
                    if (SCMCredit.GetCustomerCreditContolRange().Equals(SCMEnum.CreditControlScope.CreditLine) ||
                        SCMCredit.GetCustomerCreditContolRange().Equals(SCMEnum.CreditControlScope.Both))
                    {
                        resultInfo.IsNeedControl = true;
                        if (SCMCredit.GetCustomerCreditControlingMode().Equals(SCMEnum.CreditControlMode.Password))
                        {
                            resultInfo.AccountPwd = SCMCredit.CustomerCreditControlPassword.ToLower();
                        }
                        else
                        {
                            resultInfo.AccountPwd = "";
                        }
                        
                        // Available credit is the credit line minus the current occupation,
                        // measured here on the save-time columns: a line of 5000 with 3200
                        // occupied gives CreditQuote 1800.
                        resultInfo.CreditQuote = saleCreditLine - SaleOption.GetCreditValue(creditoccupydto, true);                        
                    }
                    else
                    {
                        resultInfo.IsNeedControl = false;
                    }
                    // ControlType is the raw CustomerCreditControlingMode option value. It is sent
                    // whether or not control is needed.
                    resultInfo.ControlType = SCMOption.GetAccValue("SA", "CustomerCreditControlingMode");
                }
                else
                {
                    resultInfo.IsNeedControl = false;
                    resultInfo.ControlType = "";
                    resultInfo.AccountPwd = "";
                }
                resultInfo.Remark = "";
                result.Code = "1";
                result.Message = "成功";
                result.Exception = "null";
                result.resultInfo = resultInfo;
            }
            catch (Exception e)
            {
                result.Code = "-1";
                result.Message = "失败";
                result.Exception = e.Message;
                result.resultInfo = null;
                _logger.Warn(string.Format("CC调用赊销查询接口：SearchCreditInfo--抛出异常{0}",e.Message));
            }
            return result;
        }

        /// <summary>
        /// Static logger shared by the CC methods. SearchCreditInfo, ModifyStatusCreditInfo and
        /// SaveCreditInfo each log their input at Warn level before doing any work.
        /// </summary>
        protected static readonly ILog _logger = LogManager.GetLogger("CCToTCExternalRecordLog");

        /// <summary>
        /// Changes the state of a retail external record keyed by voucher id. Status 1 or 3 sets
        /// retailOrderStatus. Status 2 removes the record's amount from the customer's retail
        /// occupation and deletes the record. Any other status matches no case, and the result
        /// comes back with no fields set here.
        /// </summary>
        public ReturnCreditJson ModifyStatusCreditInfo(ModifyParam param)
        {
            _logger.Warn(JavaScriptSerializer.Serialize("CC调用赊销修改状态接口：ModifyStatusCreditInfo：---"));
            _logger.Warn(JavaScriptSerializer.Serialize(param));
            ReturnCreditJson result = new ReturnCreditJson();
            try
            {             
                string voucherID = param.VoucherID;
                string status = param.Status;
                long voucherIdValue;
                DBSession dbSqlSession = DBSessionFactory.getDBSession();
                // The voucher id must parse as a long and the status must be non-empty; only then
                // is voucherID concatenated into SQL. Otherwise Code 0 is returned.
                if (!string.IsNullOrEmpty(voucherID) && long.TryParse(voucherID, out voucherIdValue) && !string.IsNullOrEmpty(status))
                {
                    string selectSql = "select idPartner,salesettleamount from [dbo].[SA_ExternalRecord] where sourceType = 'Retail' and idRetailOrder = " + voucherID;
                    System.Data.DataTable dtInfo = dbSqlSession.findDataTable(selectSql);
                    string idCustomer = "";
                    decimal retailOrderSettleAmount = 0;
                    // Takes the first external record for the voucher. With none, idCustomer stays
                    // empty and the amount stays 0.
                    if (dtInfo != null && dtInfo.Rows.Count > 0) {
                        idCustomer = dtInfo.Rows[0]["idPartner"].ToString();
                        retailOrderSettleAmount = Convert.ToDecimal(dtInfo.Rows[0]["salesettleamount"]);
                    }
                    CreditOccupancyDTO creditoccupydto = this.FindByCustomerId(idCustomer);
                    switch (status)
                    {
                        case "1"://下发                                     
                            string updateSql = "update [dbo].[SA_ExternalRecord] set retailOrderStatus = " + status + " where sourceType = 'Retail' and idRetailOrder = " + voucherID;
                            _logger.Info("CC调用赊销修改状态接口更新语句：" + updateSql);
                            // Zero affected rows, for example from an unknown voucher id, yields
                            // Code 0 instead of an error.
                            if (dbSqlSession.executeNonQuery(updateSql) > 0)
                            {
                                result.Code = "1";
                                result.Message = "单据修改成功";
                                result.Exception = null;
                                ResultInfo info = new ResultInfo();
                                info.IsSuccess = "1";
                                info.Remark = "";
                                result.resultInfo = info;
                            }
                            else
                            {
                                result.Code = "0";
                                result.Message = "单据状态未改变或单据状态与所传状态一致，请检查所传信息！";
                                result.Exception = null;
                                result.resultInfo = null;
                            }                            
                            break;
                        case "3"://预处理
                            string updateSqlTobe = "update [dbo].[SA_ExternalRecord] set retailOrderStatus = " + status + " where sourceType = 'Retail' and idRetailOrder = " + voucherID;
                            _logger.Info("CC调用赊销修改状态接口更新语句：" + updateSqlTobe);
                            if (dbSqlSession.executeNonQuery(updateSqlTobe) > 0)
                            {
                                result.Code = "1";
                                result.Message = "单据状态修改为预处理成功";
                                result.Exception = null;
                                ResultInfo info = new ResultInfo();
                                info.IsSuccess = "1";
                                info.Remark = "";
                                result.resultInfo = info;
                            }
                            else
                            {
                                result.Code = "0";
                                result.Message = "单据状态未改变或单据状态与所传状态一致，请检查所传信息！";
                                result.Exception = null;
                                result.resultInfo = null;
                            }
                            break;
                        case "2"://舍弃
                            if (creditoccupydto != null)
                            {
                                // When the retail columns hold values, the record's amount is
                                // subtracted from both: a stored 1500 and a record of 300 leave
                                // 1200.
                                creditoccupydto.RetailOrderSettleAmount = creditoccupydto.RetailOrderSettleAmount == null ? (retailOrderSettleAmount) : (creditoccupydto.RetailOrderSettleAmount - retailOrderSettleAmount);                               
                                creditoccupydto.RetailOrderSettleAmountForAudit = creditoccupydto.RetailOrderSettleAmountForAudit == null ? retailOrderSettleAmount : (creditoccupydto.RetailOrderSettleAmountForAudit - retailOrderSettleAmount);
                            }

                            if (creditoccupydto != null && (creditoccupydto.ID != null || !string.IsNullOrEmpty(creditoccupydto.ID.ToStr())))
                            {
                                // Saved through Update, which writes the adjusted totals rather
                                // than a delta.
                                this.Update(creditoccupydto);
                            }
                            // Every external record for the voucher is deleted, not only the first
                            // one read above.
                            string deleteSql = "delete from [dbo].[SA_ExternalRecord] where sourceType = 'Retail' and idRetailOrder = " + voucherID;
                            _logger.Info("CC调用赊销修改状态接口删除语句：" + deleteSql);
                            if (dbSqlSession.executeNonQuery(deleteSql) > 0)
                            {
                                result.Code = "1";
                                result.Message = "单据状态修改为舍弃成功！";
                                result.Exception = null;
                                ResultInfo info = new ResultInfo();
                                info.IsSuccess = "1";
                                info.Remark = "";
                                result.resultInfo = info;
                            }
                            else
                            {
                                result.Code = "0";
                                result.Message = "单据状态未改变或单据状态与所传状态一致，请检查所传信息！";
                                result.Exception = null;
                                result.resultInfo = null;
                            }                            
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    result.Code = "0";
                    result.Message = "所传数据有误，请检查所传数据或联系管理员！";
                    result.Exception = null;
                    result.resultInfo = null;
                }
            }
            catch (Exception e)
            {
                result.Code = "-1";
                result.Message = "修改状态异常！";
                result.Exception = e.Message;
                result.resultInfo = null;
                _logger.Error("CC调用赊销修改状态接口"+e.Message);
            }
            return result;
        }

        /// <summary>
        /// CC接口用--保存赊销记录
        /// </summary>
        /// <param name="creditSaveInfo"></param>
        /// <returns></returns>
        public ReturnCreditJson SaveCreditInfo(CreditSaveInfo creditSaveInfo)
        {
            // Records a new retail credit use. It resolves the customer, checks available credit
            // when required, inserts a SA_ExternalRecord row in status 3 and adds the amount to
            // the customer's retail occupation, creating the occupancy row if missing. Exceptions,
            // including ids that fail to parse, become Code -1 with their message.
            _logger.Warn(JavaScriptSerializer.Serialize("CC调用赊销保存接口：SaveCreditInfo：---"));
            _logger.Warn(JavaScriptSerializer.Serialize(creditSaveInfo));
            ReturnCreditJson result = new ReturnCreditJson();
            StringBuilder sbSql = new StringBuilder();

            IPartnerService partnerSrv = ServiceFactory.getService<IPartnerService>();
            string customerId = null;
            try
            {       
                
                // Without an id, the customer is found by code with its quotes doubled, and the
                // first row's ID is taken.
                if (string.IsNullOrEmpty(creditSaveInfo.Customer.Id))
                {
                    UFTable uft = partnerSrv.FindTable("code = '" + EscapeSqlString(creditSaveInfo.Customer.Code) + "'");
                    if (uft.DataTable != null && uft.DataTable.Rows != null && uft.DataTable.Rows.Count > 0 && !DBNull.Value.Equals(uft.DataTable.Rows[0]["ID"]))
                    {
                        customerId = uft.DataTable.Rows[0]["ID"].ToString();
                    }
                }
                else {
                    customerId = creditSaveInfo.Customer.Id;
                }

                long customerIdValue;
                long voucherIdValue;
                // Both the customer id and the voucher id must parse as long. The parsed numbers
                // are what the INSERT writes.
                if (!long.TryParse(customerId, out customerIdValue) || !long.TryParse(Convert.ToString(creditSaveInfo.VoucherID), out voucherIdValue))
                {
                    throw new ArgumentException("所传数据有误，请检查所传数据或联系管理员！");
                }

                DBSession dbSqlSession = DBSessionFactory.getDBSession();
                CreditOccupancyDTO creditoccupydto = this.FindByCustomerId(customerId);
                
                //锁住此条记录
                if (creditoccupydto != null)
                {
                    // Runs a select with the updlock hint on the customer's occupancy row before
                    // checking and changing it.
                    dbSqlSession.executeNonQuery(" select * from SA_CreditOccupancy with(updlock) where id = " + creditoccupydto.ID?.ToString());
                }

                // The INSERT is only built here and runs later, after the credit check. Values in
                // column order: partner, no clerk, voucher, amount, status 3, idCredit 0, the
                // server time, no recalculation id, DataSource as sourceType, no remark, voucher
                // date.
                sbSql.Append(" insert into [dbo].[SA_ExternalRecord] ([idPartner], [idClerk], [idRetailOrder], [salesettleamount], [retailOrderStatus], [idCredit], [updated], [idRecalculate], [sourceType], [Remark], [voucherDate])");
                sbSql.Append(" values(");
                sbSql.Append(customerIdValue);
                sbSql.Append(" ,");
                sbSql.Append("NULL");
                sbSql.Append(" ,");
                sbSql.Append(voucherIdValue);
                sbSql.Append(",");
                sbSql.Append(creditSaveInfo.CreditQuote);
                sbSql.Append(",");
                // 业务约定，零售插入外部单据的时候，默认都是预处理状态
                sbSql.Append("3");
                sbSql.Append(",");
                sbSql.Append("0");
                sbSql.Append(",");
                sbSql.Append("GETDATE()");
                sbSql.Append(",");
                sbSql.Append("NULL");
                sbSql.Append(",'");
                sbSql.Append(EscapeSqlString(creditSaveInfo.DataSource));
                sbSql.Append("',");
                sbSql.Append("NULL");
                sbSql.Append(",'");
                sbSql.Append(EscapeSqlString(creditSaveInfo.VoucherDate));
                sbSql.Append("');");
                _logger.Info("CC调用赊销保存接口插入语句：" + sbSql.ToString());

                //信用额度控制
                bool isControlCredit = true;
                // ControlCreditIsContinue "1" skips the credit check altogether.
                if (creditSaveInfo.ControlCreditIsContinue == "1")
                {
                    //非重复操作，无信用要求
                    isControlCredit = true;
                }
                //信用控制是否启用 且已启用零售控制
                else if (SCMCredit.IsCustomerCreditControl && SCMCredit.IsRetailOrder)
                {
                    //信用额度类型，判断信用额度控制
                    if (SCMCredit.GetCustomerCreditContolRange().Equals(SCMEnum.CreditControlScope.CreditLine) ||
                        SCMCredit.GetCustomerCreditContolRange().Equals(SCMEnum.CreditControlScope.Both))
                    {
                        decimal dSaleCreditLine = 0;
                        string sCreditController = "";
                        string selectSql = " select id,saleCreditLine,code from AA_PartnerEntity where id = @id ";
                        Dictionary<string, object> selectParameters = new Dictionary<string, object>();
                        selectParameters.Add("@id", customerIdValue);
                        UFTable ufTable = DBSessionFactory.getDBSession().findTable(selectSql, selectParameters);
                        if (!DBNull.Value.Equals(ufTable.DataTable.Rows[0]["SaleCreditLine"]))
                        {
                            dSaleCreditLine = Convert.ToDecimal(ufTable.DataTable.Rows[0]["SaleCreditLine"]);
                            if (creditSaveInfo.CreditQuote > 0) {
                                sCreditController = SCMOption.GetAccValue("SA", "CustomerCreditControlingMode");
                                // The check runs only when the line is set, the quote is positive
                                // and the control mode option is 0, 1 or 2. For example, a line of
                                // 1000, an occupation of 900 and a quote of 200 give an available
                                // 100, which is not negative, but 100 - 200 = -100, so the record
                                // is refused with Code 0.
                                if (sCreditController == "1" || sCreditController == "0" || sCreditController == "2")
                                {
                                    //信用额度控制方式是要密码或提醒
                                    if ((dSaleCreditLine - SaleOption.GetCreditValue(creditoccupydto, true)) < 0)
                                    {
                                        isControlCredit = false;
                                    }
                                    else if (((dSaleCreditLine - SaleOption.GetCreditValue(creditoccupydto, true)) - creditSaveInfo.CreditQuote) < 0)
                                    {
                                        isControlCredit = false;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        //信用身份类型，不用判断信用额度控制
                        isControlCredit = true;
                    }
                }
                else
                {
                    //信用没有启用零售控制
                    isControlCredit = true;
                }
                
                // When allowed, the insert runs, and then the customer's retail occupation is
                // raised by the quote.
                if (isControlCredit)
                {
                    //保存进外部赊销记录
                    if (dbSqlSession.executeNonQuery(sbSql.ToString()) > 0)
                    {
                        result.Code = "1";
                        result.Message = "成功";
                        result.Exception = null;
                        ResultInfo info = new ResultInfo();
                        info.IsSuccess = "1";
                        info.Remark = "";
                        result.resultInfo = info;
                    }
                    else
                    {
                        result.Code = "0";
                        result.Message = "单据记录保存失败，请检查数据！";
                        result.Exception = null;
                        result.resultInfo = null;
                    }

                    //保存后修改创建外部赊销占用额给往来单位
                    if (creditoccupydto == null)
                    {
                        // A customer without an occupancy row gets one built here with zeroed
                        // amounts and the quote as both retail amounts.
                        creditoccupydto = new CreditOccupancyBEHelper(new CreditOccupancyDTO()).GetInstance();
                        creditoccupydto.Idcustomer = customerId;
                        InitCreditFields(creditoccupydto);
                        creditoccupydto.RetailOrderSettleAmount = creditSaveInfo.CreditQuote;
                        creditoccupydto.RetailOrderSettleAmountForAudit = creditSaveInfo.CreditQuote;
                        creditoccupydto.Updated = DateTime.Now;
                    }
                    else
                    {                       
                        // For an existing row, the quote is added to both retail columns: 400 plus
                        // 150 gives 550.
                        creditoccupydto.RetailOrderSettleAmount = (creditoccupydto.RetailOrderSettleAmount == null) ? (creditSaveInfo.CreditQuote) : (creditoccupydto.RetailOrderSettleAmount + creditSaveInfo.CreditQuote);
                        creditoccupydto.RetailOrderSettleAmountForAudit = (creditoccupydto.RetailOrderSettleAmountForAudit == null) ? (creditSaveInfo.CreditQuote) : (creditoccupydto.RetailOrderSettleAmountForAudit + creditSaveInfo.CreditQuote);
                    }

                    if (creditoccupydto.ID != null || !string.IsNullOrEmpty(creditoccupydto.ID.ToStr()))
                    {
                        this.Update(creditoccupydto);
                    }
                    else
                    {
                        this.Create(creditoccupydto);
                    }
                }
                else {
                    result.Code = "0";
                    result.Message = "信用余额不足，请检查数据或联系管理员！";
                    result.Exception = null;
                    result.resultInfo = null;
                }
            }
            catch (Exception e)
            {
                result.Code = "-1";
                result.Message = "单据保存异常，请检查数据或者联系管理员！";
                result.Exception = e.Message;
                result.resultInfo = null;
                _logger.Error("CC调用赊销保存接口" + e.Message);
            }
            return result;
        }

        /// <summary>
        /// 插入赊销历史语句（已废弃，在NewRetail.sql中 [NewRetailCreaditCheck]存储过程）
        /// </summary>
        /// <param name="voucherID"></param>
        /// <param name="idCustomer"></param>
        /// <returns></returns>
        private string InsertCreditOccupancySellHistory(string voucherID,string idCustomer)
        {
            // Builds a history INSERT from the customer's current totals rather than from a
            // variance, followed by 'select @@IDENTITY as refid', so running it returns the new
            // history row's id.
            StringBuilder sbSQL = new StringBuilder();
            CreditOccupancyDTO creditOccupancyDTO = FindByCustomerId(idCustomer);
            sbSQL.Append(" insert into SA_CreditOccupancyHistory ([idcustomer], [idclerk], [operationType], [voucherCode], [updated], [orderunoutamount], [outunsettleamount], [salesettleamount], [receiveuncancelamount], [incomeunsettleamount], [expenseSettleAmount], [retailOrderSettleAmount],  [orderunoutamountForAudit], [outunsettleamountForAudit], [salesettleamountForAudit], [receiveuncancelamountForAudit], [incomeunsettleamountForAudit], [expenseSettleAmountForAudit],[retailOrderSettleAmountForAudit], [DtoName],VoucherID)");

            sbSQL.Append(" values(");
            sbSQL.Append(creditOccupancyDTO.Idcustomer == null ? "NULL" : creditOccupancyDTO.Idcustomer);
            sbSQL.Append(" ,");
            sbSQL.Append(creditOccupancyDTO.Idclerk == null ? "NULL" : creditOccupancyDTO.Idclerk);
            sbSQL.Append(" ,'");
            sbSQL.Append("零售新增");
            sbSQL.Append("','");
            sbSQL.Append("NULL");
            sbSQL.Append("',"); ;//单据编码
            sbSQL.Append(TPDateTime.ToSQL(System.DateTime.Now, TPDateTime.ToSQLStyle.DateOnly));//历史记录插入系统时间
            sbSQL.Append(",");
            sbSQL.Append(GetInsertValue(creditOccupancyDTO.OrderUnOutAmount));
            sbSQL.Append(" ,");
            sbSQL.Append(GetInsertValue(creditOccupancyDTO.OutUnSettleAmount));
            sbSQL.Append(" ,");
            sbSQL.Append(GetInsertValue(creditOccupancyDTO.SaleSettleAmount));
            sbSQL.Append(" ,");
            sbSQL.Append(GetInsertValue(creditOccupancyDTO.ReceiveUnCancelAmount));
            sbSQL.Append(" ,");
            sbSQL.Append(GetInsertValue(creditOccupancyDTO.IncomeUnSettleAmount));
            sbSQL.Append(" ,");
            sbSQL.Append(GetInsertValue(creditOccupancyDTO.ExpenseSettleAmount));
            sbSQL.Append(" ,");

            //零售单-已下发未结算信用额度
            sbSQL.Append(GetInsertValue(creditOccupancyDTO.RetailOrderSettleAmount));
            sbSQL.Append(" ,");

            sbSQL.Append(GetInsertValue(creditOccupancyDTO.OrderUnOutAmountForAudit));
            sbSQL.Append(" ,");
            sbSQL.Append(GetInsertValue(creditOccupancyDTO.OutUnSettleAmountForAudit));
            sbSQL.Append(" ,");
            sbSQL.Append(GetInsertValue(creditOccupancyDTO.SaleSettleAmountForAudit));
            sbSQL.Append(" ,");
            sbSQL.Append(GetInsertValue(creditOccupancyDTO.ReceiveUnCancelAmountForAudit));
            sbSQL.Append(" ,");
            sbSQL.Append(GetInsertValue(creditOccupancyDTO.IncomeUnSettleAmountForAudit));
            sbSQL.Append(" ,");
            sbSQL.Append(GetInsertValue(creditOccupancyDTO.ExpenseSettleAmountForAudit));
            sbSQL.Append(" ,");

            sbSQL.Append(GetInsertValue(creditOccupancyDTO.RetailOrderSettleAmountForAudit));
            sbSQL.Append(" ,");

            //DtoName默认为空
            sbSQL.Append("NULL");
            sbSQL.Append(" ,");
            sbSQL.Append(voucherID);
            sbSQL.Append(");");


            sbSQL.Append(" select @@IDENTITY as refid;");
            return sbSQL.ToString();
        }

        /// <summary>
        /// Reconciles pending retail external records with the retail side. It is skipped unless
        /// the RE option IsSmartStoreOpen is "1" and both customer credit control and retail
        /// control are on.
        /// </summary>
        public void CheckSellCreditInfo(string dataSource)
        {
            //信用控制未开启或信用控制未启用零售则不校验
            if (SCMOption.GetAccValue("RE", "IsSmartStoreOpen") != "1" || !SCMCredit.IsCustomerCreditControl || !SCMCredit.IsRetailOrder) {
                _logger.Warn("CC调用零售校验接口：CheckSellCreditInfo：---信用控制未开启零售单，无需校验！");
                return;
            }
            DateTime nowTime = System.DateTime.Now;
            nowTime = nowTime.AddDays(-1);
            string beginTime = nowTime.ToString("yyyy-MM-DD 00:00:00");
            nowTime = System.DateTime.Now;
            nowTime = nowTime.AddDays(-1);
            string endTime = nowTime.ToString("yyyy-MM-DD 23:59:59");

            DBSession dbsession = null;
            // A null dataSource uses the default session; otherwise the session for the named
            // source is used.
            if (dataSource == null)
            {
                dbsession = DBSessionFactory.getDBSession();
            }
            else {
                dbsession = DBSessionFactory.getDBSession(dataSource);
            }

            // Only records in status 3 are checked. Their retail ids are collected both as a list
            // and as a comma-separated string.
            string sql = "select id,idRetailOrder from [dbo].[SA_ExternalRecord] where sourceType = 'Retail' and retailOrderStatus = 3  ";
            int count = dbsession.getCount("[dbo].[SA_ExternalRecord]", " sourceType = 'Retail'");

            UFTable uft = dbsession.findTable(sql);
            string retailIDs = "";
            string result = "";
            List<string> ids = new List<string>();
            if (uft.DataTable != null && uft.DataTable.Rows != null && uft.DataTable.Rows.Count > 0) {
                foreach (DataRow row in uft.DataTable.Rows)
                {
                    retailIDs += row["idRetailOrder"].ToString() + ",";
                    ids.Add(row["idRetailOrder"].ToString());
                }
            }

            if (!string.IsNullOrEmpty(retailIDs))
            {
                // The ids are sent as array text, such as [11,12,13], to the retailCreditCheck
                // path through ISMRetailAccountService.CCRequest. The reply is parsed into
                // CheckRetailCrediInfo.
                retailIDs = "[" + retailIDs.TrimEnd(',') + "]";
                _logger.Info(JavaScriptSerializer.Serialize("调用信用校验所传参数：" + retailIDs));
                ISMRetailAccountService retailService = ServiceFactory.getService() as ISMRetailAccountService;
                string res = retailService.CCRequest("/retail/tc2cc/retailCreditCheck", retailIDs);

                _logger.Info("调用信用校验所返回参数："+res);
                CheckRetailCrediInfo retailInfo = JavaScriptDeserializer.DeserializeFromJson<CheckRetailCrediInfo>(res);
                List<ReturnExternalRecord> retList = retailInfo.data;
                // A pending id missing from the reply has all its records deleted. Sending 11, 12
                // and 13 and getting back 11 and 13 removes every record for 12.
                ids.ForEach(c => {
                    //零售返回的数据中是否在外部赊销中有，没有则全部清除相同零售单号的外部赊销记录（可能外部赊销记录有多条一样的，该清除所有的外部赊销记录）
                    if (retList.FindAll(r => r.RetailId.ToString() == c).Count <= 0)
                    {
                        string sql1 = "delete from [dbo].[SA_ExternalRecord] where sourceType = 'Retail' and idRetailOrder = " + c;
                        if (dbsession.executeNonQuery(sql1) > 0)
                        {
                            result = result + "单据ID为" + c + "在零售中不存在该单据！";
                        }
                    }
                });

                // Each returned id that has a value is reconciled by SearchExternalRecordByID with
                // the amount the reply reports.
                retList.ForEach(c => {
                    //根据外部赊销记录的零售单ID存在则修改里面的赊销值（如果外部赊销记录有多条一样，全部清空后一起更新占用的赊销额）
                    if (!string.IsNullOrEmpty(c.RetailId.ToStr()))
                    {
                        result = result + SearchExternalRecordByID(c.RetailId.ToString(),c.CreditUsageAmount,"Retail",dbsession);
                    }
                });
                
            }
        }

        /// <summary>
        /// For each external record with the given retail id and source type: if the reported
        /// amount differs, the record is set to status 1 with that amount. The amount is then added
        /// to the customer's retail occupation, creating the occupancy row when it is missing.
        /// Returns the concatenated failure messages.
        /// </summary>
        private string SearchExternalRecordByID(string retailId, decimal? creditUsageAmount,string sourceType,DBSession dbsession)
        {
            string result = "";
            string sql = "select * from [dbo].[SA_ExternalRecord] where idRetailOrder = " + retailId + " and sourceType = '"+sourceType+"'";
            UFTable uft = dbsession.findTable(sql);
            if (uft.DataTable != null && uft.DataTable.Rows != null && uft.DataTable.Rows.Count > 0)
            {
                foreach (DataRow row in uft.DataTable.Rows)
                {
                    int idCustomer = 0;
                    decimal? retailOrderSettleAmount = 0;
                    // idPartner is parsed as an int, so a non-numeric or out-of-range value
                    // throws.
                    idCustomer = Convert.ToInt32(row["idPartner"].ToString());
                    retailOrderSettleAmount = Convert.ToDecimal(row["salesettleamount"].ToString());

                    //校验零售金额变更修改判断
                    if (creditUsageAmount != retailOrderSettleAmount) {
                        retailOrderSettleAmount = creditUsageAmount;
                        string sql2 = " update [dbo].[SA_ExternalRecord] set retailOrderStatus =1, salesettleamount = " + retailOrderSettleAmount + " where idRetailOrder = " + retailId + " and sourceType = '"+ sourceType + "'";
                        _logger.Info("赊销校验接口：状态为1的校验更新语句："+sql2);
                        if (dbsession.executeNonQuery(sql2) <= 0)
                        {
                            result = result + "单据ID为" + retailId + "更新失败或者不存在该单据！";
                        }
                    }

                    CreditOccupancyDTO creditoccupydto = this.FindByCustomerId(idCustomer.ToStr());
                    if (creditoccupydto == null)
                    {
                        creditoccupydto = new CreditOccupancyBEHelper(new CreditOccupancyDTO()).GetInstance();
                        creditoccupydto.Idcustomer = idCustomer;
                        InitCreditFields(creditoccupydto);
                        creditoccupydto.RetailOrderSettleAmount = retailOrderSettleAmount;
                        creditoccupydto.RetailOrderSettleAmountForAudit = retailOrderSettleAmount;
                        creditoccupydto.Updated = DateTime.Now;
                    }
                    else
                    {
                        creditoccupydto.RetailOrderSettleAmount = (creditoccupydto.RetailOrderSettleAmount == null) ? (retailOrderSettleAmount) : (creditoccupydto.RetailOrderSettleAmount + retailOrderSettleAmount);
                        creditoccupydto.RetailOrderSettleAmountForAudit = (creditoccupydto.RetailOrderSettleAmountForAudit == null) ? retailOrderSettleAmount : (creditoccupydto.RetailOrderSettleAmountForAudit + retailOrderSettleAmount);
                    }


                    if (creditoccupydto.ID != null || !string.IsNullOrEmpty(creditoccupydto.ID.ToStr()))
                    {
                        this.Update(creditoccupydto);
                    }
                    else
                    {
                        this.Create(creditoccupydto);
                    }
                }
            }

            return result;
        }

        #endregion

    }
}
