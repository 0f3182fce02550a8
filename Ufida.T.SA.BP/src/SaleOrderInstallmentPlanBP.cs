/*
 * Keeps the installment collection plan rows of a sales order in step with that order. It saves
 * batches of new, changed and deleted rows, reads rows back, and recalculates them when the order
 * amount changes. On reads, FindList sorts rows by maturity date and asks the receivables service
 * for the prepaid and settled amount of each period. It then derives each row's remaining balance.
 * ResetDTO spreads the order's tax-inclusive total over the rows that still have a balance,
 * rebuilds running totals and rates, and saves through UpdateDtoList with the total check off. No
 * state is kept between calls: each method makes its own persister, session or query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.DTO;
using Ufida.T.EAP.Dal;

using Ufida.T.EAP.Data;
using Ufida.T.ARAP.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.ARAP.DTO;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.DataStruct;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.DTO;

namespace Ufida.T.SA.BP
{
    /// <summary>
    /// Every method builds its own NewDTOPersister, DBSession or OqlCommand, so the class holds no
    /// fields and calls do not depend on each other's state.
    /// </summary>
    public class SaleOrderInstallmentPlanBP : Ufida.T.EAP.Privilege.Interface.ISaleOrderInstallmentPlanService
    {

        //更新分期收款计划
        public void UpdateDtoList(IList<SaleOrderInstallmentPlanDTO> DtoList, bool ValidateConcurrent)
        {
            // A null or empty batch returns at once, so no row is written and the total check is
            // skipped.
            if (DtoList == null) return;
            if (DtoList.Count == 0) return;
            foreach (SaleOrderInstallmentPlanDTO item in DtoList)
            {
                // Only New rows are validated before saving; rows with any other status than New,
                // Updated or Deleted are neither saved nor checked.
                if (item.Status == DTOStatus.New)
                {
                    if (string.IsNullOrEmpty(item.PlanCode))
                    {
                        throw new Exception("阶段编码不能为空");
                    }
                    if (item.ReceivingMaturity == DateTime.MinValue)
                    {
                        throw new Exception("到期日不能为空");
                    }
                    if (item.IdsaleOrderDTO == null || string.IsNullOrEmpty(item.IdsaleOrderDTO.ToString()))
                    {
                        throw new Exception("销售订单ID不能为空");
                    }
                    Create(item);
                }
                else if (item.Status == DTOStatus.Updated)
                {
                    Update(item);
                }
                else if (item.Status == DTOStatus.Deleted)
                {
                    Delete(item);
                }
            }

            // The check runs after every row in the batch has been written, so it compares the
            // stored plan total rather than the values in the list.
            if (ValidateConcurrent)
            {
                ValidateAfterCreate(DtoList);
            }
        }

        /// <summary>
        /// Callers of this overload always get the plan-total check.
        /// </summary>
        public void UpdateDtoList(IList<SaleOrderInstallmentPlanDTO> DtoList)
        {
            UpdateDtoList(DtoList, true);
        }

        /// <summary>
        /// Uses the order id of the first DTO only, so the list is expected to hold rows of a
        /// single order. A stored plan total of zero passes, for example when every row was
        /// deleted. A plan of 1000 against an order total of 1000 passes; 900 against 1000 throws.
        /// </summary>
        private void ValidateAfterCreate(IList<SaleOrderInstallmentPlanDTO> DtoList)
        {
            DBSession session = DBSessionFactory.getDBSession();
            if (DtoList.Count > 0)
            {
                // Parsing to long and back trims the id text; a non-numeric id throws a
                // FormatException here.
                string idsaleorder = long.Parse(DtoList[0].IdsaleOrderDTO.ToString().Trim()).ToString();
                string sql = "select sum(receivePlanAmount) from SA_SaleOrderInstallmentPlan where idsaleOrderDTO={0}";
                sql = string.Format(sql, idsaleorder);
                decimal installmentPlanTotal = GetDecimal(session.findValue(sql));
                decimal saleOrderTotal = GetSaleOrderTotalAmount(idsaleorder);
                if (installmentPlanTotal != 0 && installmentPlanTotal != saleOrderTotal)
                {
                    throw new BusinessException("UA_Common_Biz_Voucher_007");
                }
            }
        }

        /// <summary>
        /// The order total depends on the voucher state. When closed, a line executed below its
        /// quantity counts executed quantity times tax price, otherwise its full tax amount. When
        /// effective, that reduction applies only to lines flagged IsClose=1. Example: quantity 10,
        /// executed 4, tax price 11.3 gives 45.2 on a closed order but the full tax amount on an
        /// effective one with the line open. Any other state throws.
        /// </summary>
        private decimal GetSaleOrderTotalAmount(string idsaleorder)
        {
            if (string.IsNullOrEmpty(idsaleorder)) return 0;
            string sql = "select voucherState from SA_SaleOrder where id={0}";
            sql = string.Format(sql, idsaleorder);
            string totalSql = string.Empty;
            DBSession session = DBSessionFactory.getDBSession();
            string voucherState = session.findValue(sql).ToString();
            if (voucherState == VoucherState.Closed.Id)
            {
                totalSql = @"select sum(case 
                        when isnull(executedQuantity,0) < isnull(quantity, 0)
                        then isnull(executedQuantity,0) *taxPrice
                        else
                        taxAmount
                        end)
                         from SA_SaleOrder_b where idSaleOrderDTO ={0}
                        ";
            }
            else if (voucherState == VoucherState.Effective.Id)
            {
                totalSql = @"select  sum(case 
                        when isnull(executedQuantity,0) < isnull(quantity, 0) and IsClose=1
                        then isnull(executedQuantity,0) *taxPrice
                        else
                        taxAmount
                        end)
                         from SA_SaleOrder_b where idSaleOrderDTO ={0}
                        ";
            }
            else
            {
                throw new BusinessException("UA_Common_Biz_Voucher_007");
            }

            totalSql = string.Format(totalSql, idsaleorder);
            return GetDecimal(session.findValue(totalSql));
        }

        /// <summary>
        /// A SUM over no rows comes back as DBNull, which maps to 0 here; any other value goes
        /// through Convert.ToDecimal.
        /// </summary>
        private decimal GetDecimal(object obj)
        {
            if (obj == DBNull.Value)
            {
                return 0;
            }
            return Convert.ToDecimal(obj);
        }

        //获取销售单下分期收款计划,以Table的形式
        public UFTable FindTable(object IdSaleOrderDTO)
        {
            // Returns the stored rows as a table without the receivables figures or balances that
            // FindList adds.
            if (IdSaleOrderDTO == null || string.IsNullOrEmpty(IdSaleOrderDTO.ToString())) return new UFTable();
            NewDTOPersister persister = new NewDTOPersister();
            OqlCommand oql = new OqlCommand();
            oql.IncludeAssociation = false;
            oql.WhereOql = "IdSaleOrderDTO=" + long.Parse(IdSaleOrderDTO.ToString().Trim()).ToString();
            return persister.SearchTable(new SaleOrderInstallmentPlanDTO(), oql);
        }

        /// <summary>
        /// 获取销售单下分期收款计划,以List的形式
        /// </summary>
        /// <param name="IdSaleOrderDTO"></param>
        /// <returns></returns>
        public IList<SaleOrderInstallmentPlanDTO> FindList(object IdSaleOrderDTO)
        {
            // A null or empty id yields an empty list, so callers never get null.
            if (IdSaleOrderDTO == null || string.IsNullOrEmpty(IdSaleOrderDTO.ToString())) return new List<SaleOrderInstallmentPlanDTO>();
            NewDTOPersister persister = new NewDTOPersister();
            OqlCommand oql = new OqlCommand();
            oql.SelectOql = "ID,COde,Name,planCode,receiveRate,ReceivePlanAmount,OrigReceivePlanAmount,BeginDate,ReceivingMaturity,Memo,IdsaleOrderDTO,TotalPlanReceiveAmount,Ts";
            oql.IncludeAssociation = false;
            // Sorting by maturity matters downstream: AdjustReceiveBalance treats the first row
            // specially and ResetDTO gives the remainder to the last row.
            oql.WhereOql = "IdSaleOrderDTO=" + long.Parse(IdSaleOrderDTO.ToString().Trim()).ToString() + " order by ReceivingMaturity";
            IList<SaleOrderInstallmentPlanDTO> list = persister.Search(new SaleOrderInstallmentPlanDTO(), oql)
                .Cast<SaleOrderInstallmentPlanDTO>().ToList();
            // Prepaid and received amounts must be filled before AdjustReceiveBalance, which sums
            // them.
            GetArapData(list);
            AdjustReceiveBalance(list);
            return list;
        }

        public void Create(SaleOrderInstallmentPlanDTO dto)
        {
            NewDTOPersister persister = new NewDTOPersister();
            persister.SaveDto(dto);
        }

        /// <summary>
        /// Reads the order head once, using the order id of the first plan, and takes its
        /// settlement customer as partner. It builds one request per plan with its begin and
        /// maturity dates. The receivables service fills PrepayAmount and SettleAmount into those
        /// request objects, which are then copied onto the plans.
        /// </summary>
        private void GetArapData(IList<SaleOrderInstallmentPlanDTO> planList)
        {
            if (planList == null || planList.Count == 0) return;
            IArapDetail service = ServiceFactory.getService<IArapDetail>() as IArapDetail;
            NewDTOPersister persister = new NewDTOPersister();
            OqlCommand oql = new OqlCommand();
            oql.SelectOql = "ID,Code,Name,idcustomer,idsettlecustomer";
            oql.WhereOql = "id=" + long.Parse(planList[0].IdsaleOrderDTO.ToString().Trim()).ToString();
            oql.StandardLevel = 0;
            oql.IncludeDetail = false;
            SaleOrderDTO head = (SaleOrderDTO)persister.SearchByID(new SaleOrderDTO(), planList[0].IdsaleOrderDTO, oql);
            List<ReceivePlanInfo> PlanInfos = new List<ReceivePlanInfo>();
            foreach (SaleOrderInstallmentPlanDTO plan in planList)
            {
                ReceivePlanInfo Info = new ReceivePlanInfo();
                Info.PartnerID = head.IdsettleCustomer.ToString();
                Info.SaleOrderID = head.ID.ToString();
                Info.BeginDate = plan.BeginDate;
                Info.EndDate = plan.ReceivingMaturity;
                PlanInfos.Add(Info);
            }
            service.GetReceivePlanInfo(PlanInfos);
            foreach (var info in PlanInfos)
            {
                string idsaleOrder = info.SaleOrderID;
                DateTime endDate = info.EndDate;
                // Results are matched back by maturity date and order id. Two plans with the same
                // maturity date both match the first of them, and a result with no match makes
                // First throw.
                SaleOrderInstallmentPlanDTO plan = planList.First(a => a.ReceivingMaturity == endDate && a.IdsaleOrderDTO.ToString() == idsaleOrder);
                plan.PrePayAmount = info.PrepayAmount;
                plan.ReceiveAmount = info.SettleAmount;
            }
        }

        public void UpdateInstallmentPlan(string idSaleOrderDTO)
        {
            SaleOrderDTO Dto = new Ufida.T.SA.BP.SaleOrderBP().FindHeadDTO(idSaleOrderDTO, null);
            string idcustomer = Dto.Idcustomer.ToString();
            //修改日期
            DateTime VoucherDate = Dto.VoucherDate;
            IList<SaleOrderInstallmentPlanDTO> planList = this.FindList(idSaleOrderDTO);
            planList.OrderBy(a => a.ReceivingMaturity);
        }

        private void AdjustReceiveBalance(IList<SaleOrderInstallmentPlanDTO> planList)
        {
            // Prepayments and receipts of all periods are pooled into one figure before being
            // applied to the rows.
            decimal sumPrepayAmount = planList.Sum(a => a.PrePayAmount ?? 0) + planList.Sum(a => a.ReceiveAmount ?? 0);
            // A negative pooled amount lowers only the first row's balance; every later row keeps
            // its full plan amount.
            if (sumPrepayAmount < 0)
            {
                for (int i = 0; i < planList.Count; i++)
                {
                    if (i == 0)
                    {
                        planList[i].ReceiveBalance = planList[i].ReceivePlanAmount + sumPrepayAmount;
                    }
                    else
                    {
                        planList[i].ReceiveBalance = planList[i].ReceivePlanAmount;
                    }
                }
            }
            else
            {
                for (int i = 0; i < planList.Count; i++)
                {

                    // Collections fill periods in maturity order. The balance is the row's plan
                    // plus all earlier plans minus everything collected, clamped between 0 and the
                    // row's plan. Example: three rows of 300 with running totals 0, 300, 600 and
                    // 450 collected give −150→0, 150, and 450→300.
                    planList[i].ReceiveBalance = planList[i].ReceivePlanAmount.GetValueOrDefault() + planList[i].TotalPlanReceiveAmount.GetValueOrDefault() - sumPrepayAmount;

                    if (planList[i].ReceiveBalance <= 0)
                    {
                        planList[i].ReceiveBalance = 0;
                    }
                    else
                    {
                        if (planList[i].ReceiveBalance > planList[i].ReceivePlanAmount)
                        {
                            planList[i].ReceiveBalance = planList[i].ReceivePlanAmount;
                        }
                    }
                }
            }

        }

        //修改分期明细
        public void Update(SaleOrderInstallmentPlanDTO dto)
        {
            NewDTOPersister persister = new NewDTOPersister();
            // Writes the row through the persister; the plan-total check is left to UpdateDtoList.
            persister.Update(dto);
        }

        //删除分期收款计划
        public void Delete(SaleOrderInstallmentPlanDTO dto)
        {
            NewDTOPersister persister = new NewDTOPersister();
            // Removes this single row; DeleteInstallmentPlan instead removes every row of an
            // order.
            persister.Delete(dto);
        }

        //订单分期收款约束
        /// <summary>
        /// 根据订单ID判断当前订单是否存在分期收款计划
        /// </summary>
        /// <param name="idSaleOrderDto">销售订单ID(多个用，分隔)</param>
        /// <returns></returns>
        public bool HasInstallmentPlan(string idSaleOrderDto)
        {
            // Accepts one id or several separated by commas. Each piece must be non-empty and
            // parse as a long, so "1,,2" or a trailing comma throws before any query runs.
            if (String.IsNullOrEmpty(idSaleOrderDto)) throw new Exception(@"请传入销售订单信息");
            // Split returns at least one piece, so every call reaches the per-id check.
            if (idSaleOrderDto.Split(",".ToCharArray()).Length > 0)
            {
                var idArray = idSaleOrderDto.Split(",".ToCharArray());
                foreach (var item in idArray)
                {
                    if (String.IsNullOrEmpty(item)) throw new Exception(@"请传入销售订单信息");
                    long parsedId;
                    if (!long.TryParse(item.Trim(), out parsedId)) throw new Exception(@"请传入销售订单信息");
                }
            }

            // Leading and trailing commas and spaces are trimmed before the ids go into the IN
            // list; true means at least one plan row exists for any listed order.
            return DBSessionFactory.getDBSession().getCount("SA_SaleOrderInstallmentPlan", "idsaleOrderDTO IN (" + idSaleOrderDto.Trim(", ".ToCharArray()) + ")") > 0;
        }


        /// <summary>
        /// 根据订单ID,和选择的日期,判断所在的分期收款计划中的分组到期日
        /// (如果介于起始日与终止日中间或等于到期日都返回到期日,否则返回空)
        /// </summary>
        /// <param name="VoucherDate"></param>
        /// <param name="IdSaleOrder"></param>
        /// <returns></returns>
        public DateTime GetCurrentMaturityDate(DateTime VoucherDate, object IdSaleOrder)
        {
            // Finds the plan period containing the date: its begin date is empty or strictly
            // earlier, and its maturity is on or after the date. A period beginning on the 1st and
            // maturing on the 31st matches a voucher dated the 31st but not one dated the 1st. A
            // null id or no match returns DateTime.MinValue.
            DBSession session = DBSessionFactory.getDBSession();
            if (IdSaleOrder == null) return DateTime.MinValue;
            string Date = TPDateTime.ToSQL(VoucherDate);
            string sql = @"SELECT receivingMaturity FROM SA_SaleOrderInstallmentPlan WHERE idsaleOrderDTO={0} AND (beginDate IS NULL OR beginDate <{1}) AND receivingMaturity>={1}";
            sql = string.Format(sql, long.Parse(IdSaleOrder.ToString().Trim()).ToString(), Date);
            // Only a single value is read, so when several periods match, just one maturity date
            // is returned.
            object rst = session.findValue(sql);
            if (rst == DBNull.Value) return DateTime.MinValue;
            return Convert.ToDateTime(rst);
        }

        /// <summary>
        /// 删除收款计划,类似重新计算
        /// </summary>
        /// <param name="idSaleOrder"></param>
        public void DeleteInstallmentPlan(object idSaleOrder)
        {
            // Deletes all rows of the order with one SQL statement, so neither the persister nor
            // the plan-total check is involved.
            if (idSaleOrder == null) throw new Exception(@"分期收款删除收款计划，请传入当前销售订单信息");
            string sql = string.Format(@" DELETE FROM SA_SaleOrderInstallmentPlan WHERE idsaleOrderDTO = {0}; "
                , long.Parse(idSaleOrder.ToString().Trim()));
            DBSessionFactory.getDBSession().executeNonQuery(sql);
        }

        public void ResetDTO(SaleOrderDTO saleOrderDTO)
        {
            if (saleOrderDTO == null || saleOrderDTO.ID == null) { throw new Exception(@"重新计算分期收款计划，请补全销售订单Id信息"); }
            // With installment plans switched off in the options, nothing is read or changed.
            if (!SCMOption.IsInstallmentPlanEnabled)
            {
                return;
            }

            IList<SaleOrderInstallmentPlanDTO> installmentPlanDTOList = FindList(saleOrderDTO.ID);

            if (installmentPlanDTOList != null && installmentPlanDTOList.Count > 0)
            {
                #region 重新计算分期收款计划
                // Rows with a positive balance are still open and get reshaped; rows with zero
                // balance count as fully collected and keep their amounts.
                IList<SaleOrderInstallmentPlanDTO> boolIsFull = installmentPlanDTOList.Where(item => item.ReceiveBalance.GetValueOrDefault() > 0).ToList();

                IEnumerable<SaleOrderInstallmentPlanDTO> other = installmentPlanDTOList.Where(item => item.ReceiveBalance.GetValueOrDefault() == 0);
                //已经开票了金额
                decimal hasArAmount = other.Sum(item => item.ReceivePlanAmount.GetValueOrDefault());
                //已经开票了原币金额
                decimal hasArAmountOrg = other.Sum(item => item.OrigReceivePlanAmount.GetValueOrDefault());

                SaleOrderBP or = new Ufida.T.SA.BP.SaleOrderBP();
                decimal totalTaxAmount = or.GetSaleOrderTaxAmountForInstallmentPlan(saleOrderDTO);
                decimal totalTaxAmountOrg = or.GetSaleOrderOrigTaxAmountForInstallmentPlan(saleOrderDTO);

                decimal saleOrderTotalTaxAmount = totalTaxAmount - hasArAmount;
                decimal saleOrderTotalTaxAmountOrg = totalTaxAmountOrg - hasArAmountOrg;
                decimal sumPercent = saleOrderTotalTaxAmount;

                // A zero order total leaves the rows untouched, which also keeps CalcPercent from
                // dividing by zero.
                if (totalTaxAmount == 0) return;

                if (boolIsFull != null && boolIsFull.Count > 0)
                {
                    decimal sumPlan = boolIsFull.Sum(item => item.ReceivePlanAmount.GetValueOrDefault());

                    // A missing or zero exchange rate falls back to 1 so the foreign-currency
                    // amounts can still be derived.
                    decimal exchangeRate = saleOrderDTO.ExchangeRate.GetValueOrDefault() != 0 ? saleOrderDTO.ExchangeRate.GetValueOrDefault() : (decimal)1.0;

                    // Each open row except the last gets a share of the amount to spread in
                    // proportion to its old plan amount. The last row takes what remains in both
                    // currencies, so the totals match exactly. Example: 1000 over old plans of
                    // 200/300/500 gives 200, then 300, then the remaining 500.
                    for (int ii = 0; ii < boolIsFull.Count; ii++)
                    {
                        SaleOrderInstallmentPlanDTO item = boolIsFull[ii];
                        // The part of this row's plan that is already collected; the first open
                        // row is never planned below it.
                        var sub = item.ReceivePlanAmount.GetValueOrDefault() - item.ReceiveBalance.GetValueOrDefault();
                        if (ii == (boolIsFull.Count - 1))
                        {
                            item.ReceivePlanAmount = saleOrderTotalTaxAmount;
                            item.OrigReceivePlanAmount = saleOrderTotalTaxAmountOrg;
                        }
                        else
                        {
                            // The share uses the starting amount in sumPercent, not the shrinking
                            // remainder, so it follows the original proportions.
                            decimal temp = SCMFormat.FormatAmount((sumPercent * (item.ReceivePlanAmount.GetValueOrDefault() / sumPlan))).GetValueOrDefault();
                            if (ii == 0)
                            {
                                if (item.ReceiveBalance.GetValueOrDefault() != 0)
                                {
                                    item.ReceivePlanAmount = temp > sub ? temp : sub;
                                }
                            }
                            else
                            {
                                // Later rows are capped at what is left, and get zero once nothing
                                // is left.
                                if (saleOrderTotalTaxAmount.Equals(0))
                                {
                                    item.ReceivePlanAmount = 0;
                                }
                                else if (temp >= saleOrderTotalTaxAmount)
                                {
                                    item.ReceivePlanAmount = saleOrderTotalTaxAmount;
                                }
                                else
                                {
                                    item.ReceivePlanAmount = temp;
                                }
                            }
                            // The foreign-currency amount of non-last rows is derived from the new
                            // amount at the exchange rate rather than scaled from the old value.
                            item.OrigReceivePlanAmount = SCMFormat.FormatAmount(item.ReceivePlanAmount / exchangeRate);
                            saleOrderTotalTaxAmount = saleOrderTotalTaxAmount - item.ReceivePlanAmount.GetValueOrDefault();
                            saleOrderTotalTaxAmountOrg = saleOrderTotalTaxAmountOrg - item.OrigReceivePlanAmount.GetValueOrDefault();
                        }

                        item.Status = DTOStatus.Updated;
                    }
                    // Puts the recalculated open rows back into the full list by matching ID, so
                    // the list saved below holds the new amounts.
                    for (int i = 0; i < installmentPlanDTOList.Count; i++)
                    {
                        if (installmentPlanDTOList[i].ReceiveBalance.GetValueOrDefault() > 0)
                        {
                            installmentPlanDTOList[i] = boolIsFull.FirstOrDefault(it => installmentPlanDTOList[i].ID.ToString().Equals(it.ID.ToString()));
                        }
                    }
                }
                else
                {
                    // With no open rows, the latest fully collected row absorbs the whole
                    // difference, which may be negative, in both currencies.
                    var last = other.Last();

                    last.ReceivePlanAmount = last.ReceivePlanAmount + saleOrderTotalTaxAmount;
                    last.OrigReceivePlanAmount = last.OrigReceivePlanAmount + saleOrderTotalTaxAmountOrg;
                }

                if (installmentPlanDTOList != null && installmentPlanDTOList.Count > 0)
                {
                    // Each row's running total is the sum of the plan amounts of all earlier rows,
                    // starting at 0; plans of 200/300/500 give 0/200/500. AdjustReceiveBalance
                    // reads these totals on later loads.
                    for (int i = 0; i < installmentPlanDTOList.Count; i++)
                    {
                        if (i == 0)
                        {
                            installmentPlanDTOList[i].TotalPlanReceiveAmount = 0;
                        }
                        else
                        {
                            installmentPlanDTOList[i].TotalPlanReceiveAmount = installmentPlanDTOList[i - 1].TotalPlanReceiveAmount.GetValueOrDefault() + installmentPlanDTOList[i - 1].ReceivePlanAmount.GetValueOrDefault();
                        }
                    }
                }
                CalcPercent(installmentPlanDTOList, totalTaxAmount);
                // The rows are saved as updates with the total check off, since the rows now
                // follow the recalculated order amount.
                this.UpdateDtoList(installmentPlanDTOList, false);
                #endregion
            }
        }

        /// <summary>
        /// 计算收款比例
        /// </summary>
        /// <param name="saleOrderInstallmentPlanDTOs"></param>
        /// <param name="saleOrderTaxAmount"></param>
        private void CalcPercent(IList<SaleOrderInstallmentPlanDTO> saleOrderInstallmentPlanDTOs, decimal saleOrderTaxAmount)
        {
            // Every row except the last gets its plan divided by the order total, rounded to four
            // places. The last row gets 1 minus all the others, so the rates add up to exactly 1.
            // Three equal rows get 0.3333, 0.3333, 0.3334.
            if (saleOrderInstallmentPlanDTOs != null && saleOrderInstallmentPlanDTOs.Count > 0)
            {
                int count = saleOrderInstallmentPlanDTOs.Count;

                decimal totalPecent = 1.0000m;
                for (int i = 0; i < count; i++)
                {
                    SaleOrderInstallmentPlanDTO item = saleOrderInstallmentPlanDTOs[i];
                    if (i == count - 1)
                    {
                        item.ReceiveRate = totalPecent;
                    }
                    else
                    {
                        //解决出现0.0001的情况
                        var tempRate = SCMFormat.FormatDecimal((item.ReceivePlanAmount ?? 0) / saleOrderTaxAmount, 4);
                        var result = (decimal?)tempRate.GetValueOrDefault(0);
                        item.ReceiveRate = result.GetValueOrDefault(0);
                        totalPecent -= result.GetValueOrDefault(0);
                    }
                    // Every row, collected or not, is marked Updated, so UpdateDtoList writes all
                    // of them.
                    item.Status = DTOStatus.Updated;
                }
            }
        }
    }
}
