/*
 * Decides whether a sale order, or some of its detail rows, may still be unaudited, modified or
 * deleted. It does this by checking logistics flags and by querying downstream tables for rows
 * that point back to the order. IsExecuted throws a BusinessException on the first sign of
 * execution, and ValidateUnAudit turns that into a boolean. IsExecutedDetail answers the same
 * question for detail rows with one aggregated SQL query, using ToSqlInList to build its IN lists.
 * ValidateModify compares edited row quantities with quantities already carried downstream, then
 * checks installment-plan totals against GetSaleOrderTaxAmountForInstallmentPlan.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.SA.BE;
using Ufida.T.SA.DTO;
using Ufida.T.ARAP.Interface;
using Ufida.T.SCM.DTO;
using Ufida.T.SCM.Base;

namespace Ufida.T.SA.BP
{
    public partial class SaleOrderBP : AbstractSalesBP<SaleOrder, SaleOrderDTO, SaleOrderDetailDTO>
    {
        /// <summary>
        /// 是否已被执行
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        public void IsExecuted(SaleOrderDTO saleOrderDTO)
        {
            //物流集成单据查询仓储系统发货状态是否处于发运中，使用物流执行销售，销售订单物流状态为已标记送货的单据不能进行修改删除操作
            if (SCMOption.IsLMEnable && SCMOption.IsMarkDeliveryInUse &&
                saleOrderDTO.LogisticsStatus != null && SCMEnum.LogisticsStatus.Marked.Id.Equals(saleOrderDTO.LogisticsStatus.Id))
            {
                // A Marked logistics status is rejected with the same SA03072 code as the
                // downstream-document count further down, so the code alone does not tell the two
                // causes apart.
                throw new BusinessException("SA03072");
            }
            //使用了物流发送指令，查询物流状态字段
            if (SCMOption.IsLMEnable && SCMOption.IsUseTransportDistribution && saleOrderDTO.LogisticsStatus != null)
            {
                // Only self-distribution orders are blocked here, and only when the business type
                // id reads "65" and CheckDistributionVoucherStatus returns false. A null
                // DistributionMode compares unequal and passes.
                if (saleOrderDTO.DistributionMode?.Id == SCMEnum.DistributionMode.SelfDistribution.Id && !CheckDistributionVoucherStatus(saleOrderDTO) && saleOrderDTO.IdbusinessType.ToStr("") == "65")
                {
                    // This path throws a plain Exception with a literal message rather than a
                    // coded BusinessException.
                    throw new Exception("物流状态为【待配送/部分签收/全拒收/待下次配送/已签收】时销售订单不能进行此操作！");
                }
            }
            // Builds one COUNT(*) over a UNION ALL of every downstream table that can reference
            // the order, either by source voucher id plus type or by a direct saleOrderId column.
            // {0} is the order id and {1} the source voucher type; both are filled by the single
            // string.Format call below.
            StringBuilder strBuilder = new StringBuilder();

            strBuilder.AppendLine(" SELECT COUNT(*) ");
            strBuilder.AppendLine(" FROM ( ");
            strBuilder.AppendLine("     SELECT ID ");
            strBuilder.AppendLine("     FROM SA_SaleDelivery_b ");
            strBuilder.AppendLine("     WHERE sourceVoucherId = '{0}' AND idsourcevouchertype = '{1}' ");
            strBuilder.AppendLine("     UNION ALL ");
            strBuilder.AppendLine("     SELECT ID ");
            strBuilder.AppendLine("     FROM ST_RDRecord_b ");
            strBuilder.AppendLine("     WHERE( ");
            strBuilder.AppendLine("               sourceVoucherId = '{0}' ");
            strBuilder.AppendLine("               AND idsourcevouchertype = '{1}' ");
            strBuilder.AppendLine("           ) ");
            // The OR lets a row count when it either names this order as its typed source or only
            // carries the order id in saleOrderId.
            strBuilder.AppendLine("           OR saleOrderId = '{0}' ");
            strBuilder.AppendLine("     UNION ALL ");
            strBuilder.AppendLine("     SELECT ID ");
            strBuilder.AppendLine("     FROM ST_BoxBarCode ");
            strBuilder.AppendLine("     WHERE( ");
            strBuilder.AppendLine("               sourceVoucherId = '{0}' ");
            strBuilder.AppendLine("               AND idsourcevouchertype = '{1}' ");
            strBuilder.AppendLine("           ) ");
            strBuilder.AppendLine("     UNION ALL ");
            // These tables are matched on SaleOrderId alone, with no voucher-type condition.
            strBuilder.AppendLine("     SELECT id ");
            strBuilder.AppendLine("     FROM ST_AssemDetachVoucher ");
            strBuilder.AppendLine("     WHERE SaleOrderId = '{0}' ");

            strBuilder.AppendLine("     UNION ALL ");
            strBuilder.AppendLine("     SELECT id ");
            strBuilder.AppendLine("     FROM ST_ShapeVoucher ");
            strBuilder.AppendLine("     WHERE SaleOrderId = '{0}' ");

            strBuilder.AppendLine("     UNION ALL ");
            strBuilder.AppendLine("     SELECT id ");
            strBuilder.AppendLine("     FROM Pu_PurchaseRequisition_b ");
            strBuilder.AppendLine("     WHERE( ");
            strBuilder.AppendLine("               sourceVoucherId = '{0}' ");
            strBuilder.AppendLine("               AND idsourcevouchertype = '{1}' ");
            strBuilder.AppendLine("           ) ");
            strBuilder.AppendLine("           OR saleOrderId = '{0}' ");

            strBuilder.AppendLine("     UNION ALL ");
            strBuilder.AppendLine("     SELECT id ");
            strBuilder.AppendLine("     FROM PU_PurchaseOrder_b ");
            strBuilder.AppendLine("     WHERE( ");
            strBuilder.AppendLine("               sourceVoucherId = '{0}' ");
            strBuilder.AppendLine("               AND idsourcevouchertype = '{1}' ");
            strBuilder.AppendLine("           ) ");
            strBuilder.AppendLine("           OR saleOrderId = '{0}' ");

            strBuilder.AppendLine("     UNION ALL ");
            strBuilder.AppendLine("     SELECT ID ");
            strBuilder.AppendLine("     FROM PU_PurchaseArrival_b ");
            strBuilder.AppendLine("     WHERE saleOrderId = '{0}' ");

            strBuilder.AppendLine("     UNION ALL ");
            strBuilder.AppendLine("     SELECT ID ");
            strBuilder.AppendLine("     FROM PU_PurchaseInvoice_b ");
            strBuilder.AppendLine("     WHERE saleOrderId = '{0}' ");

            strBuilder.AppendLine("     UNION ALL ");
            strBuilder.AppendLine("     SELECT ID ");
            strBuilder.AppendLine("     FROM CS_ExpenseVoucher ");
            strBuilder.AppendLine("     WHERE saleorderid = '{0}' ");

            strBuilder.AppendLine("     UNION ALL ");
            strBuilder.AppendLine("     SELECT ID ");
            strBuilder.AppendLine("     FROM CS_IncomeVoucher ");
            strBuilder.AppendLine("     WHERE saleorderid = '{0}' ");

            strBuilder.AppendLine("     UNION ALL ");
            strBuilder.AppendLine("     SELECT id ");
            strBuilder.AppendLine("     FROM MP_ManufactureOrder_b ");
            strBuilder.AppendLine("     WHERE saleOrderId = '{0}' ");

            // Logistics delivery rows join the union only when the logistics module option is on;
            // otherwise that subquery is left out entirely.
            if (SCMOption.IsLMEnable)
            {
                strBuilder.AppendLine("     UNION ALL ");
                strBuilder.AppendLine("     SELECT ID ");
                strBuilder.AppendLine("     FROM LM_Delivery_b ");
                strBuilder.AppendLine("     WHERE SourceVoucherId = '{0}' AND IdSourceVoucherType = '{1}' ");
            }
            // SQL Server requires an alias on a derived table in FROM, hence excutedDetail.
            strBuilder.AppendLine(" ) excutedDetail ");

            //主子表联查，校验所有表的数据
            string strSql = string.Format(strBuilder.ToString(), saleOrderDTO.ID.ToString().Replace("'", "''"), "43");//合并查询
            int rQuantity = 0;
            // The scalar goes through ToString and TryParse, so a null or non-numeric result
            // leaves rQuantity at 0 and the order passes this query.
            var countValue = Session.findValue(strSql);
            if (countValue != null)
            {
                int.TryParse(countValue.ToString(), out rQuantity);
            }

            if (rQuantity > 0)
            {
                throw new BusinessException("SA03072");
            }
            // Row flags are checked only after the query. The first offending row throws with the
            // order code as the message argument, and production or distribution quantities block
            // when either the main or the second-unit figure is positive.
            foreach (var orderdetail in saleOrderDTO.SaleOrderDetails)
            {
                if (((orderdetail.ManufactureQuantity > decimal.Zero) || (orderdetail.ManufactureQuantity2 > decimal.Zero)))
                {
                    throw new BusinessException("SA03006", saleOrderDTO.Code);
                }
                if (((orderdetail.DistributionQuantity > decimal.Zero) || (orderdetail.DistributionQuantity2 > decimal.Zero)))
                {
                    throw new BusinessException("SA030DI20", saleOrderDTO.Code);
                }
                if (orderdetail.HasPRA)
                {
                    throw new BusinessException("SA03071", saleOrderDTO.Code);//销售订单{0}已经被请购单
                }
                if (orderdetail.HasMRP)
                {
                    throw new BusinessException("SA03070", saleOrderDTO.Code);//销售订单{0}已经被生产订单
                }
            }
            // The prepayment service check runs last, reached only when every check above has
            // passed.
            try
            {
                var iArapExtendPrepay = ServiceFactory.getService() as IArapExtendPrepay;
                iArapExtendPrepay.ExtendValidateUpdate(saleOrderDTO);//预收款回扩
            }
            catch
            {
                // Any exception from getting or calling the service is reported as SA03007 and the
                // original error is discarded. That includes the NullReferenceException raised
                // when the "as" cast yields null.
                throw new BusinessException("SA03007", saleOrderDTO.Code);//销售订单{0}已经被预收款下推，如需继续操作，请先作废或删除对应预收款
            }
        }

        /// <summary>
        /// 表体行是否被执行
        /// </summary>
        /// <param name="detailList">表体行集合</param>
        /// <returns></returns>
        public bool IsExecutedDetail(object idsaleorder, List<string> detailList)
        {
            // Normal-order overload: with isRedVoucher false, only downstream rows with quantity
            // >= 0 count.
            return IsExecutedDetail(idsaleorder, detailList, false);
        }

        /// <summary>
        /// 表体行是否被执行
        /// </summary>
        /// <param name="detailList">表体行集合</param>
        /// <returns></returns>
        public bool IsExecutedDetail(object idsaleorder, List<string> detailList, bool isRedVoucher)
        {
            // Returns true when any downstream document matches. Each branch unions "SELECT 1"
            // subqueries, and UNION removes duplicates, so the derived table holds at most one
            // row. The summed value is therefore 0 or 1, and the method works as an existence
            // test.
            string strWhere = string.Empty;
            // The red/normal quantity filter is appended to every {0} WHERE clause. For a return
            // order only rows with quantity <= 0 count, otherwise quantity >= 0; rows with zero
            // quantity count in both modes.
            string sql = "SELECT ISNULL(SUM(ISNULL(rQuantity, 0)), 0) FROM (";

            //是否红单校验，红单单据若累计发货换货退货出库数量为0则可以进行删除修改对显示进行控制
            string strCheckTrueMake = isRedVoucher ? " quantity <= 0 " : " quantity >= 0 ";

            // A null order id switches to matching by detail ids: detailList goes through
            // ToSqlInList and is compared with sourceVoucherDetailId. This branch also checks
            // DI_Distribution_b, which the order-id branch does not.
            if (idsaleorder == null)
            {
                StringBuilder sqlRQuantity = new StringBuilder();

                if (SCMOption.IsLMEnable)
                {
                    sqlRQuantity.AppendLine(" SELECT 1 AS rQuantity WHERE EXISTS (SELECT id FROM LM_Delivery_b {0}) ");
                    sqlRQuantity.AppendLine(" UNION ");
                    if (SCMOption.IsMarkDeliveryInUse)
                    {
                        // The marked-delivery subquery is complete once formatted here. It flags
                        // any listed detail row whose header has the Marked logistics status,
                        // whether or not downstream documents exist.
                        string _sql = string.Format(" select 1 as rQuantity from SA_SaleOrder_b b where exists (select id from SA_SaleOrder where LogisticsStatus = {0} and id = b.idSaleOrderDTO) and b.id in ({1}) ", SCMEnum.LogisticsStatus.Marked.Id, ToSqlInList(detailList));
                        sqlRQuantity.AppendLine(_sql);
                        sqlRQuantity.AppendLine(" UNION ");
                    }
                }
                sqlRQuantity.AppendLine(" SELECT 1 AS rQuantity WHERE EXISTS (SELECT id FROM SA_SaleDelivery_b {0}) ");
                sqlRQuantity.AppendLine(" UNION ");
                sqlRQuantity.AppendLine(" SELECT 1 AS rQuantity WHERE EXISTS (SELECT id FROM ST_RDRecord_b {0}) ");
                sqlRQuantity.AppendLine(" UNION ");
                sqlRQuantity.AppendLine(" SELECT 1 AS rQuantity WHERE EXISTS (SELECT id FROM ST_BoxBarCode {0}) ");
                sqlRQuantity.AppendLine(" UNION ");
                sqlRQuantity.AppendLine(" SELECT 1 AS rQuantity WHERE EXISTS (SELECT id FROM DI_Distribution_b {0}) ");
                sqlRQuantity.AppendLine(" UNION ");
                sqlRQuantity.AppendLine(" SELECT 1 AS rQuantity WHERE EXISTS (SELECT id FROM Pu_PurchaseRequisition_b {0}) ");
                sqlRQuantity.AppendLine(" UNION ");
                sqlRQuantity.AppendLine(" SELECT 1 AS rQuantity WHERE EXISTS (SELECT id FROM PU_PurchaseOrder_b {0}) ");
                sqlRQuantity.AppendLine(" UNION ");
                sqlRQuantity.AppendLine(" SELECT 1 AS rQuantity WHERE EXISTS (SELECT id FROM MP_ManufactureOrder_SourceRelation {0}) ");
                sqlRQuantity.AppendLine(" UNION ");
                sqlRQuantity.AppendLine(" SELECT 1 AS rQuantity WHERE EXISTS (SELECT id FROM OM_OutSourceOrder_SourceRelation {0}) ");
                // The subqueries are wrapped into the SUM outer query first. Then one Format call
                // replaces every {0} with the same WHERE text.
                sql += string.Format("{0}) d", sqlRQuantity.ToString());

                // Example: detailList ["a","b"] on a normal order gives WHERE
                // sourceVoucherDetailId IN ('a','b') AND idsourcevouchertype = the sale order type
                // id AND quantity >= 0.
                strWhere = " WHERE sourceVoucherDetailId IN (" +
                    ToSqlInList(detailList) +
                    ") AND idsourcevouchertype = " + VoucherType.SaleOrder.ID + " AND " + strCheckTrueMake + " ";

                sql = string.Format(sql, strWhere);
            }
            else
            {
                // With an order id, rows are matched on sourceVoucherId instead, so every detail
                // of the order counts, not only those in detailList. detailList is still used by
                // the marked-delivery subquery.
                StringBuilder sqlRQuantity = new StringBuilder();

                if (SCMOption.IsLMEnable)
                {
                    sqlRQuantity.AppendLine(" SELECT 1 AS rQuantity WHERE EXISTS (SELECT id FROM LM_Delivery_b {0}) ");
                    sqlRQuantity.AppendLine(" UNION ");
                    if (SCMOption.IsMarkDeliveryInUse)
                    {
                        string _sql = string.Format(" select 1 as rQuantity from SA_SaleOrder_b b where exists (select id from SA_SaleOrder where LogisticsStatus = {0} and id = b.idSaleOrderDTO) and b.id in ({1}) ", SCMEnum.LogisticsStatus.Marked.Id, ToSqlInList(detailList));
                        sqlRQuantity.AppendLine(_sql);
                        sqlRQuantity.AppendLine(" UNION ");
                    }
                }
                sqlRQuantity.AppendLine(" SELECT 1 AS rQuantity WHERE EXISTS (SELECT id FROM SA_SaleDelivery_b {0}) ");
                sqlRQuantity.AppendLine(" UNION ");
                sqlRQuantity.AppendLine(" SELECT 1 AS rQuantity WHERE EXISTS (SELECT id FROM ST_RDRecord_b {0}) ");
                sqlRQuantity.AppendLine(" UNION ");
                sqlRQuantity.AppendLine(" SELECT 1 AS rQuantity WHERE EXISTS (SELECT id FROM ST_BoxBarCode {0}) ");
                sqlRQuantity.AppendLine(" UNION ");
                sqlRQuantity.AppendLine(" SELECT 1 AS rQuantity WHERE EXISTS (SELECT id FROM Pu_PurchaseRequisition_b {0}) ");
                sqlRQuantity.AppendLine(" UNION ");
                sqlRQuantity.AppendLine(" SELECT 1 AS rQuantity WHERE EXISTS (SELECT id FROM PU_PurchaseOrder_b {0}) ");
                sqlRQuantity.AppendLine(" UNION ");
                // Extra test on ST_RDRecord_b matched by saleOrderDetailId rather than source
                // fields. Any record whose header voucher type equals {1} and whose quantity is
                // positive, on any detail of order {2}, marks the order executed; the red/normal
                // filter does not apply to it.
                sqlRQuantity.AppendLine(" SELECT 1 AS rQuantity WHERE EXISTS ( ");
                sqlRQuantity.AppendLine("    SELECT TOP 1 1 ");
                sqlRQuantity.AppendLine("    FROM ST_RDRecord_b ");
                sqlRQuantity.AppendLine("        LEFT OUTER JOIN ST_RDRecord ON ST_RDRecord.id = ST_RDRecord_b.idRDRecordDTO ");
                sqlRQuantity.AppendLine("    WHERE idvouchertype = '{1}' ");
                sqlRQuantity.AppendLine("        AND ST_RDRecord_b.saleOrderDetailId IN ( ");
                sqlRQuantity.AppendLine("            SELECT DISTINCT [SaleOrderDetailDTO].id ");
                sqlRQuantity.AppendLine("            FROM [SA_SaleOrder_b] [SaleOrderDetailDTO] ");
                sqlRQuantity.AppendLine("                LEFT OUTER JOIN [SA_SaleOrder] [SaleOrder] ON [SaleOrderDetailDTO].[idSaleOrderDTO] = [SaleOrder].[id] ");
                sqlRQuantity.AppendLine("            WHERE [SaleOrder].ID = '{2}' ");
                sqlRQuantity.AppendLine("        ) AND quantity > 0 ");
                sqlRQuantity.AppendLine(" ) ");
                sqlRQuantity.AppendLine(" UNION ");
                sqlRQuantity.AppendLine(" SELECT 1 AS rQuantity WHERE EXISTS (SELECT id FROM MP_ManufactureOrder_SourceRelation {0}) ");
                sqlRQuantity.AppendLine(" UNION ");
                sqlRQuantity.AppendLine(" SELECT 1 AS rQuantity WHERE EXISTS (SELECT id FROM OM_OutSourceOrder_SourceRelation {0}) ");
                sql += string.Format("{0}) d", sqlRQuantity.ToString());

                // The order id is escaped once and reused for both the WHERE text and {2}, while
                // "15" fills {1}.
                string saleOrderId = idsaleorder.ToString().Replace("'", "''");

                strWhere = " WHERE sourceVoucherId = '" +
                    saleOrderId +
                    "' AND idsourcevouchertype = " + VoucherType.SaleOrder.ID + " AND " + strCheckTrueMake + " ";

                sql = string.Format(sql, strWhere, "15", saleOrderId);
            }

            // The scalar is cast directly to int and, per the UNION collapse above, is 0 or 1.
            if ((int)DBSessionFactory.getDBSession().findValue(sql) > 0)
                return true;

            return false;
        }

        /// <summary>
        /// 将明细ID集合转换为SQL IN 列表（每项以单引号包围，内部单引号转义）
        /// </summary>
        private static string ToSqlInList(IEnumerable<string> values)
        {
            // Normalizes each id so callers may pass it bare or already quoted. A value wrapped in
            // single quotes is unwrapped and its doubled quotes collapsed, then it is re-quoted
            // with inner quotes doubled. Examples: 'x' and x both give 'x'; o'k gives 'o''k'; null
            // gives ''.
            return String.Join(",", values.Select(v =>
            {
                string s = v ?? string.Empty;
                if (s.Length >= 2 && s[0] == '\'' && s[s.Length - 1] == '\'')
                {
                    s = s.Substring(1, s.Length - 2).Replace("''", "'");
                }
                return "'" + s.Replace("'", "''") + "'";
            }).ToArray());
        }

        /// <summary>
        /// Returns true when IsExecuted completes normally and false on any exception, including
        /// the plain Exception and SA03007 paths. A null DTO throws instead of returning false.
        /// </summary>
        public bool ValidateUnAudit(SaleOrderDTO saleOrderDTO)
        {
            if (saleOrderDTO != null)
            {
                try
                {
                    IsExecuted(saleOrderDTO);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                throw new Exception();
            }
        }
        /// <summary>
        /// Order matters: quantity checks run first, then the installment-plan amount check. Only
        /// after both pass is a non-null CollaborateState rejected with SA3704.
        /// </summary>
        public void ValidateModify(SaleOrderDTO saleOrderDTO)
        {
            CheckDetailQuantityByModify(saleOrderDTO);
            CheckInstallmentPlanOnVoucherChanged(saleOrderDTO);
            if (saleOrderDTO.CollaborateState != null)
            {
                throw new BusinessException("SA3704");
            }
        }

        /// <summary>
        /// Collects the edited rows whose changed properties include quantity, then loads in one
        /// query the quantities already carried into downstream documents for those rows. Each row
        /// is then compared through ValidQuantityInfo.
        /// </summary>
        private void CheckDetailQuantityByModify(SaleOrderDTO saleOrderDTO)
        {
            List<string> detailList = new List<string>();
            Dictionary<string, SaleOrderDetailDTO> dicDetailList = new Dictionary<string, SaleOrderDetailDTO>();

            //是否红单退货单据
            bool isRedVoucher = (saleOrderDTO != null && saleOrderDTO.BusinessType != null && saleOrderDTO.BusinessType.Code != null && saleOrderDTO.BusinessType.Code.Equals(SaleDeliveryBusinessType.Return.Code, StringComparison.OrdinalIgnoreCase));

            // Rows in Unchanged or Original status are skipped here and in the second loop, so
            // only rows in other statuses are checked.
            foreach (var orderDetail in saleOrderDTO.SaleOrderDetails)
            {
                if (orderDetail.Status != DTOStatus.Unchanged && orderDetail.Status != DTOStatus.Original)
                {
                    int quantityIndex = orderDetail.ChangedProperty.IndexOf("quantity");
                    // With this account option on, a row is refused with SA03084 before any
                    // quantity comparison when three things hold: its unit change type code is
                    // "00", its quantity or quantity2 changed, and any downstream document
                    // references it.
                    if (SCMOption.GetBoolAccValue("SA", "CanNotChangeSaleOrderOnInvFloatUnit"))
                    {
                        int quantityIndex2 = orderDetail.ChangedProperty.IndexOf("quantity2");
                        if (quantityIndex > -1 || quantityIndex2 > -1)
                        {
                            if (orderDetail.Unit.ChangeType1 != null && orderDetail.Unit.ChangeType1.Code == "00")
                            {
                                var detailList2 = new List<string>();
                                // The id is pre-quoted here; ToSqlInList unwraps and re-quotes it,
                                // so the IN list still reads 'id'.
                                detailList2.Add("'" + orderDetail.ID + "'");
                                if (this.IsExecutedDetail(null, detailList2, isRedVoucher))
                                {
                                    throw new BusinessException("SA03084", orderDetail.Inventory.Name);
                                }
                            }
                        }
                    }
                    // Only rows with a changed quantity enter the downstream comparison.
                    // Dictionary.Add throws ArgumentException if two rows share one id.
                    if (quantityIndex != -1)
                    {
                        dicDetailList.Add(orderDetail.ID.ToString(), orderDetail);
                        detailList.Add(orderDetail.ID.ToString());
                    }
                }
            }

            Dictionary<string, Dictionary<string, decimal?>> dicSADetailList = new Dictionary<string, Dictionary<string, decimal?>>();
            Dictionary<string, Dictionary<string, decimal?>> dicPUDetailList = new Dictionary<string, Dictionary<string, decimal?>>();
            Dictionary<string, Dictionary<string, decimal?>> dicLMDetailList = new Dictionary<string, Dictionary<string, decimal?>>();


            // When no row changed quantity, no query runs and all three dictionaries stay empty.
            // Rows then fail below only through the HasPRA/HasMRP test.
            if (detailList.Count > 0)
            {
                string strWhere = " WHERE sourceVoucherDetailId IN ('" +
                                  String.Join("','", detailList.Select(id => id.Replace("'", "''")).ToArray()) + "') AND idsourcevouchertype = " +
                                  VoucherType.SaleOrder.ID + " ";


                StringBuilder sqlQuantity = new StringBuilder();
                // Delivery and inventory-record quantities add back their returned quantities, so
                // returns still count against the order. Base quantity adds whichever returned
                // figure matches the base unit, or 0 when it matches neither unit. The last column
                // tags each row SA, PU or LM for the split below.
                sqlQuantity.AppendLine(
                    " SELECT ID, idunit, idbaseunit, (quantity + ISNULL(returnQuntity, 0)) AS quantity, (quantity2 + ISNULL(returnQuntity2, 0)) AS quantity2, (baseQuantity + ISNULL(CASE idbaseunit WHEN idunit THEN returnQuntity WHEN idunit2 THEN returnQuntity2 END, 0)) AS baseQuantity, sourceVoucherDetailId, 'SA' ");
                sqlQuantity.AppendLine(" FROM SA_SaleDelivery_b " + strWhere + " ");
                sqlQuantity.AppendLine(" UNION ");
                sqlQuantity.AppendLine(
                    " SELECT ID, idunit, idbaseunit, (quantity + ISNULL(CumReturnQuantity, 0)) AS quantity, (quantity2 + ISNULL(CumReturnQuantity2, 0)) AS quantity2, (baseQuantity + ISNULL((CASE idbaseunit WHEN idunit THEN CumReturnQuantity WHEN idunit2 THEN CumReturnQuantity2 END), 0)) AS baseQuantity, sourceVoucherDetailId, 'SA' ");
                sqlQuantity.AppendLine(" FROM ST_RDRecord_b " + strWhere + " ");
                sqlQuantity.AppendLine(" UNION ");
                sqlQuantity.AppendLine(
                    " SELECT ID, idunit, idbaseunit, quantity AS quantity, quantity2  AS quantity2, baseQuantity AS baseQuantity, sourceVoucherDetailId, 'SA' ");
                sqlQuantity.AppendLine(" FROM ST_BoxBarCode " + strWhere + " ");
                sqlQuantity.AppendLine(" UNION ");
                sqlQuantity.AppendLine(" SELECT id, idunit, idbaseunit, quantity, quantity2, basequantity, sourcevoucherdetailid, 'SA' ");
                sqlQuantity.AppendLine(" FROM DI_Distribution_b " + strWhere + " ");
                sqlQuantity.AppendLine(" UNION ");
                sqlQuantity.AppendLine(
                    " SELECT id, idunit, idbaseunit, quantity, quantity2, baseQuantity, sourceVoucherDetailId, 'PU' ");
                sqlQuantity.AppendLine(" FROM PU_PurchaseOrder_b " + strWhere + " ");
                sqlQuantity.AppendLine(" UNION ");
                sqlQuantity.AppendLine(
                    " SELECT id, idunit, idbaseunit, quantity, quantity2, baseQuantity, sourceVoucherDetailId, 'PU' ");
                sqlQuantity.AppendLine(" FROM Pu_PurchaseRequisition_b " + strWhere + " ");
                sqlQuantity.AppendLine(" UNION ");
                // Manufacture and outsource relation rows report their own order detail ids as id
                // and are tagged PU, so they are compared together with purchase rows.
                sqlQuantity.AppendLine(
                    " SELECT idManufactureOrderDetailDTO AS id, idunit, idbaseunit, quantity, quantity2, baseQuantity, sourceVoucherDetailId, 'PU' ");
                sqlQuantity.AppendLine(" FROM MP_ManufactureOrder_SourceRelation " + strWhere + " ");
                sqlQuantity.AppendLine(" UNION ");
                sqlQuantity.AppendLine(
                    " SELECT idoutSourceOrderDetailDTO AS id, idunit, idbaseunit, quantity, quantity2, baseQuantity, sourceVoucherDetailId, 'PU' ");
                sqlQuantity.AppendLine(" FROM OM_OutSourceOrder_SourceRelation " + strWhere + " ");
                // Logistics delivery rows reuse the entry unit as the base unit and the quantity
                // as the base quantity.
                if (SCMOption.IsLMEnable && SCMOption.LMDeliverFromSaleOrder)
                {
                    sqlQuantity.AppendLine(" UNION ");
                    sqlQuantity.AppendLine(" SELECT id, IdUnit, IdUnit AS idbaseunit, Quantity, Quantity2, Quantity AS baseQuantity, sourceVoucherDetailId, N'LM'");
                    sqlQuantity.AppendLine(" FROM LM_Delivery_b " + strWhere + " ");
                }

                // InitQuantityDic is called once per tag on the same result set. ValidQuantityInfo
                // later reads the keys quantity1 and quantity2 from the inner dictionaries it
                // fills.
                IList resultSet = DBSessionFactory.getDBSession().find(sqlQuantity.ToString());

                //销售出库单与采购入库单不区分上下游
                InitQuantityDic(dicDetailList, dicSADetailList, resultSet, "SA");
                InitQuantityDic(dicDetailList, dicPUDetailList, resultSet, "PU");
                InitQuantityDic(dicDetailList, dicLMDetailList, resultSet, "LM");
            }

            foreach (var orderDetail in saleOrderDTO.SaleOrderDetails)
            {
                if (orderDetail.Status != DTOStatus.Unchanged && orderDetail.Status != DTOStatus.Original)
                {
                    //表体行如果是执行取消，则不判断数量修改为小于关联出库
                    if (orderDetail.Status == DTOStatus.Invalid)
                    {
                        // An invalidated row with a requisition or production link is refused
                        // outright. The downstream test below also refuses it if any linked
                        // quantity is nonzero.
                        if (orderDetail.HasPRA || orderDetail.HasMRP)
                        {
                            throw new BusinessException("SA0308");
                        }
                    }
                    ValidQuantityInfo(dicSADetailList, orderDetail);
                    ValidQuantityInfo(dicPUDetailList, orderDetail);

                    // The LM comparison additionally needs the third-party logistics option,
                    // although the LM rows were loaded without that condition.
                    if (SCMOption.IsLMEnable && SCMOption.IsThirdPartyLogistics && SCMOption.LMDeliverFromSaleOrder)
                    {
                        ValidQuantityInfo(dicLMDetailList, orderDetail);
                    }
                }
            }
        }

        /// <summary>
        /// 判断下游单据中的数量与订单的数量
        /// </summary>
        /// <param name="quantityDic"></param>
        /// <param name="orderDetail"></param>
        private void ValidQuantityInfo(Dictionary<string, Dictionary<string, decimal?>> quantityDic, SaleOrderDetailDTO orderDetail)
        {
            // A row absent from the dictionary has no downstream quantities in that group and
            // passes. Otherwise the branch follows the unit's ChangeType1: with none, absolute
            // main quantities are compared, so order -5 against carried -8 throws SA0306.
            if (quantityDic.ContainsKey(orderDetail.ID.ToString()))
            {
                if (orderDetail.Status == DTOStatus.Invalid)
                {
                    if (quantityDic[orderDetail.ID.ToString()]["quantity1"].GetValueOrDefault() != decimal.Zero)
                    {
                        throw new BusinessException("SA0308");//存在关联出库单，不允许取消
                    }
                }
                else if (orderDetail.Unit.ChangeType1 == null)
                {
                    if (Math.Abs(orderDetail.Quantity.GetValueOrDefault()) < Math.Abs(quantityDic[orderDetail.ID.ToString()]["quantity1"].GetValueOrDefault()))
                    {
                        throw new BusinessException("SA0306"); ;
                    }
                }
                else if (orderDetail.Unit.ChangeType1.Code == "00")
                {
                    // Code "00" requires both the main and second quantities to stay at or above
                    // what was carried; either one falling short throws.
                    if (orderDetail.Quantity.GetValueOrDefault() < quantityDic[orderDetail.ID.ToString()]["quantity1"].GetValueOrDefault() || orderDetail.Quantity2.GetValueOrDefault() < quantityDic[orderDetail.ID.ToString()]["quantity2"].GetValueOrDefault())
                    {
                        throw new BusinessException("SA0306");
                    }
                }
                else if (orderDetail.Quantity.GetValueOrDefault() < quantityDic[orderDetail.ID.ToString()]["quantity1"].GetValueOrDefault())
                {
                    // For other change types the row fails only when both quantities fall short.
                    // For example, order 10 and 4 against carried 12 and 3 passes, because 4 is
                    // not below 3.
                    if (orderDetail.Quantity2.GetValueOrDefault() < quantityDic[orderDetail.ID.ToString()]["quantity2"].GetValueOrDefault())
                    {
                        throw new BusinessException("SA0306"); ;
                    }
                }
            }
        }


        /// <summary>
        /// The plan total is received plus prepaid amounts summed over all installment plans. Plans
        /// of 600+0 and 0+300 give 900, which exceeds an order amount of 800 and throws; a null or
        /// empty plan list skips the check.
        /// </summary>
        private void CheckInstallmentPlanOnVoucherChanged(SaleOrderDTO saleOrderDTO)
        {
            var saleOrderInstallmentPlanBP = new SaleOrderInstallmentPlanBP();
            var saleOrderInstallmentPlans = saleOrderInstallmentPlanBP.FindList(saleOrderDTO.ID);
            if (saleOrderInstallmentPlans != null && saleOrderInstallmentPlans.Count > 0)
            {
                var planAmount = saleOrderInstallmentPlans.Sum(item => item.ReceiveAmount.GetValueOrDefault(decimal.Zero) + item.PrePayAmount.GetValueOrDefault(decimal.Zero));
                var orderAmount = this.GetSaleOrderTaxAmountForInstallmentPlan(saleOrderDTO);
                if (planAmount > orderAmount)
                {
                    throw new BusinessException("SA_Check_SaleOrderInstallImentPlan");
                }
            }
        }


        /// <summary>
        /// 修改合同控制时，销售订单明细今累计执行、执行取消的明细、执行中的金额
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        /// <returns></returns>
        public decimal GetSaleOrderTaxAmountForInstallmentPlan(SaleOrderDTO saleOrderDTO)
        {
            // Invalid rows add nothing. Open rows, and closed rows executed beyond their quantity,
            // add their full TaxAmount; other closed rows add executed quantity times tax price.
            // For example, a closed row with quantity 10, executed 4 and tax price 11.3 adds 45.2,
            // and a null order returns 0.
            decimal taxAmount = decimal.Zero;
            if (saleOrderDTO != null && saleOrderDTO.SaleOrderDetails.Count > 0)
            {
                // ForEach runs over the ToList copy and accumulates into the captured taxAmount.
                saleOrderDTO.SaleOrderDetails.ToList().ForEach(item =>
                {
                    if (item.Status != DTOStatus.Invalid)
                    {
                        if (!item.IsClose || item.ExecutedQuantity.GetValueOrDefault(decimal.Zero) > item.Quantity.GetValueOrDefault(decimal.Zero))
                        {
                            taxAmount += item.TaxAmount.GetValueOrDefault(decimal.Zero);
                        }
                        else
                        {
                            taxAmount += item.ExecutedQuantity.GetValueOrDefault(decimal.Zero) * item.TaxPrice.GetValueOrDefault(decimal.Zero);
                        }
                    }
                });
            }

            return taxAmount;
        }

    }
}
