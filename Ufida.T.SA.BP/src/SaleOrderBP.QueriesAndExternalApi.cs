/*
 * Holds the sales-order queries and the entry points that external systems call. Most public
 * methods build a fresh helper on each call and hand the work to it: SaleOrderForPortal,
 * SaleOrderForPDA, SaleOrderValidate, SABEHelper or SaleOrderUpdateBackByArapReceivePayment. Other
 * methods delegate to the inherited business entity Be. The rest assemble OQL or SQL text
 * themselves, quoting values by doubling single quotes, and run it through DBSessionFactory or the
 * inherited FindList. Two paired rewrites prepare filter text: ReplaceVoucherstateWhereOql turns a
 * list of state codes into single `Code='NN'` equality terms, and ReplaceWhereOql turns such terms
 * into conditions on the order's detail rows. The external-system methods locate orders by their
 * external voucher code to delete them, attach files to them or report outbound records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ufida.T.ST.Interface;
using System.Text.RegularExpressions;
using Ufida.T.SA.DTO;
using Ufida.T.EAP.Logging;
using Ufida.T.EAP.Dal;
using System.Text;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Data;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.SCM.DTO;
using Ufida.T.SA.DTO.SearchExternalVoucher;
using Ufida.T.UA.SA.SaleOrder.Convertor;
using System.Data;
using Ufida.T.CM.BE;
using Ufida.T.SM.Base;
using Ufida.T.UA.External;
using Ufida.T.SA.BP.BEHelper;
using Ufida.T.ARAP.DTO;
using Ufida.T.UA.SA;
using Ufida.T.BAP.Base.VoucherAPI;
using Ufida.T.EAP.VoucherExt.Interface;
using Ufida.T.EAP.VoucherExt.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.SCM.Base;

namespace Ufida.T.SA.BP
{
    /// <summary>
    /// 销售业务处理组件
    /// </summary>
    public partial class SaleOrderBP : Ufida.T.SA.BP.AbstractSalesBP<Ufida.T.SA.BE.SaleOrder, SaleOrderDTO, SaleOrderDetailDTO>
    {
        #region 销售订单协同单据转换
        /// <summary>
        /// 转换销售订单协同数据至DTO
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        /// <param name="saleOrderConvertor"></param>
        private void CollaborateToDraft(SaleOrderDTO saleOrderDTO, ISaleOrderConvertor saleOrderConvertor, string sourceTs)
        {
            // The draft is saved first and the collaborating source voucher is written back
            // afterwards from the same DTO. The write-back sets the CollaborteToDraft state and
            // sourceTs on the voucher named by IdCollaborateUpVoucher, so a failed save leaves the
            // source voucher untouched.
            Ufida.T.SA.BE.SaleOption.SaveDraft(saleOrderDTO);

            //销售订单草稿保存，回写协同单据的状态、时间戳
            saleOrderConvertor.UpdateCollaborateData(saleOrderDTO, saleOrderDTO.IdCollaborateUpVoucher
                , CollaborateState.CollaborteToDraft, sourceTs);
        }
        #endregion

        #region 根据SQL查询订单子表数据
        /// <summary>
        /// FindForSaleOrderQuery
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="detailIds">订单子表ID集合</param>
        /// <returns></returns>
        public Ufida.T.EAP.Data.UFTable FindForSaleOrderQuery(string fields, List<string> detailIds)
        {
            // Rewrites the caller's list in place: each id gets doubled single quotes and is
            // wrapped in quotes, and a null id becomes ''. Passing the same list twice therefore
            // quotes its items twice.
            for (int i = 0, count = detailIds.Count; i < count; i++)
            {
                detailIds[i] = "'" + (detailIds[i] == null ? null : detailIds[i].Replace("'", "''")) + "'";
            }
            // For ids a1 and o'b the filter becomes ` SaleOrderDTO.Id in ('a1','o''b')`. An empty
            // list yields `in ()`.
            var where = " SaleOrderDetailDTO.Id in (" + string.Join(",", detailIds.ToArray()) + ")";
            // Be runs the detail-table query with the caller's field list, so the returned columns
            // are whatever fields names.
            return Be.FindDetailTable(fields, where);
        }
        #endregion

        #region 05.20.02 查询可以出库的销售订单个数（已生效的销售订单有未关闭行未完成出库的销售订单）
        /// <summary>
        /// 查询可以出库的销售订单列表（已生效的销售订单有未关闭行未完成出库的销售订单）
        /// </summary>
        /// <param name="selectField">查询字段</param>
        /// <param name="orderOql">排序字段</param>
        /// <param name="beginIndex">开始行号</param>
        /// <param name="endIndex">结束行号</param>
        /// <param name="whereOql">where条件（外界只传过滤条件即可（带权限的过滤），排序条件需要将需要的，因为DistinctSaleOrderDetailTable在查询时会自动带上主表以及表体的id作为排序条件）</param>
        /// <param name="count">出参，返回符合条件的销售订单总行数</param>
        /// <returns>返回table的格式为：【销售订单ID，销售订单表体ID，销售订单表体客户ID】</returns>
        public UFTable GetSaleOrderUnOut(string selectField, string orderOql, int beginIndex, int endIndex, string whereOql, out int count)
        {
            // Each portal query builds a new SaleOrderForPortal around this BP and forwards every
            // argument unchanged, including the out count. No state is kept between calls.
            SaleOrderForPortal saleOrderForPortal = new SaleOrderForPortal(this);
            return saleOrderForPortal.GetSaleOrderUnOut(selectField, orderOql, beginIndex, endIndex, whereOql, out count);
        }

        /// <summary>
        /// 查询可以出库的销售订单列表（已生效的销售订单有未关闭行未完成出库的销售订单）
        /// </summary>
        /// <param name="selectField">查询字段</param>
        /// <param name="orderOql">排序字段</param>
        /// <param name="beginIndex">开始行号</param>
        /// <param name="endIndex">结束行号</param>
        /// <param name="whereOql">where条件（外界只传过滤条件即可（带权限的过滤），排序条件需要将需要的，因为DistinctSaleOrderDetailTable在查询时会自动带上主表以及表体的id作为排序条件）</param>
        /// <param name="count">出参，返回符合条件的销售订单总行数</param>
        /// <returns>返回table的格式为：【销售订单ID，销售订单表体ID，销售订单表体客户ID】</returns>
        public UFTable GetSaleOrderUnOutOnlyHeader(string selectField, string orderOql, int beginIndex, int endIndex, string whereOql, out int count)
        {
            // Same forwarding as GetSaleOrderUnOut, but it calls the header-only variant of the
            // portal query.
            SaleOrderForPortal saleOrderForPortal = new SaleOrderForPortal(this);
            return saleOrderForPortal.GetSaleOrderUnOutOnlyHeader(selectField, orderOql, beginIndex, endIndex, whereOql, out count);
        }

        /// <summary>
        /// 获取主表、明细表可以出库的销售订单个数（已生效的销售订单有未关闭行未完成出库的销售订单）
        /// </summary>
        /// <returns></returns>
        public int GetSaleOrderUnOutCountDetail()
        {
            // Forwards to the portal helper's detail-level count of orders that can still be
            // shipped out.
            SaleOrderForPortal saleOrderForPortal = new SaleOrderForPortal(this);
            return saleOrderForPortal.GetSaleOrderUnOutCountDetail();
        }

        /// <summary>
        /// 获取主表、明细表可以出库的销售订单个数（已生效的销售订单有未关闭行未完成出库的销售订单）
        /// </summary>
        /// <returns></returns>
        public int GetSaleOrderUnOutCountHeader()
        {
            // Forwards to the portal helper's header-level count of the same set of orders.
            SaleOrderForPortal saleOrderForPortal = new SaleOrderForPortal(this);
            return saleOrderForPortal.GetSaleOrderUnOutCountHeader();
        }
        #endregion


        #region 05.20.04 查询可以发货的销售订单列表（有未关闭行明细表已发货数小于数量（或者生成订单的档下只有表头））
        /// <summary>
        /// 查询主表、明细表可以发货的销售订单个数（已生效的销售订单有未关闭行明细表已发货数小于数量的销售订单）
        /// </summary>
        /// <returns></returns>
        public int GetSaleOrderUnDeliveryCountDetail()
        {
            // Forwards to the portal helper's detail-level count of orders that can still be
            // delivered.
            SaleOrderForPortal saleOrderForPortal = new SaleOrderForPortal(this);
            return saleOrderForPortal.GetSaleOrderUnDeliveryCountDetail();
        }

        /// <summary>
        /// 查询主表、明细表可以发货的销售订单个数（已生效的销售订单有未关闭行明细表已发货数小于数量的销售订单）
        /// </summary>
        /// <returns></returns>
        public int GetSaleOrderUnDeliveryCountHeader()
        {
            // Forwards to the portal helper's header-level count of orders that can still be
            // delivered.
            SaleOrderForPortal saleOrderForPortal = new SaleOrderForPortal(this);
            return saleOrderForPortal.GetSaleOrderUnDeliveryCountHeader();
        }
        /// <summary>
        /// 查询可以发货的销售订单列表（已生效的销售订单有未关闭行未完成发货的销售订单）
        /// </summary>
        /// <param name="selectField">查询字段</param>
        /// <param name="orderOql">排序字段</param>
        /// <param name="beginIndex">开始行号</param>
        /// <param name="endIndex">结束行号</param>
        /// <param name="whereOql">where条件（外界只传过滤条件即可（带权限的过滤），排序条件需要将需要的，因为DistinctSaleOrderDetailTable在查询时会自动带上主表以及表体的id作为排序条件）</param>
        /// <param name="count">出参，返回符合条件的销售订单总行数</param>
        /// <returns>返回table的格式为：【销售订单ID，销售订单表体ID，销售订单表体客户ID】</returns>
        public UFTable GetSaleOrderUnDelivery(string selectField, string orderOql, int beginIndex, int endIndex, string whereOql, out int count)
        {
            // Paged delivery query. beginIndex, endIndex and whereOql go to SaleOrderForPortal
            // unchanged, and count receives the total number of matching rows.
            SaleOrderForPortal saleOrderForPortal = new SaleOrderForPortal(this);
            return saleOrderForPortal.GetSaleOrderUnDelivery(selectField, orderOql, beginIndex, endIndex, whereOql, out count);
        }

        /// <summary>
        /// 查询可以发货的销售订单列表（已生效的销售订单有未关闭行未完成发货的销售订单）
        /// </summary>
        /// <param name="selectField">查询字段</param>
        /// <param name="orderOql">排序字段</param>
        /// <param name="beginIndex">开始行号</param>
        /// <param name="endIndex">结束行号</param>
        /// <param name="whereOql">where条件（外界只传过滤条件即可（带权限的过滤），排序条件需要将需要的，因为DistinctSaleOrderDetailTable在查询时会自动带上主表以及表体的id作为排序条件）</param>
        /// <param name="count">出参，返回符合条件的销售订单总行数</param>
        /// <returns>返回table的格式为：【销售订单ID，销售订单表体ID，销售订单表体客户ID】</returns>
        public UFTable GetSaleOrderUnDeliveryOnlyHeader(string selectField, string orderOql, int beginIndex, int endIndex, string whereOql, out int count)
        {
            // Header-only form of the paged delivery query. It forwards the same way as
            // GetSaleOrderUnDelivery.
            SaleOrderForPortal saleOrderForPortal = new SaleOrderForPortal(this);
            return saleOrderForPortal.GetSaleOrderUnDeliveryOnlyHeader(selectField, orderOql, beginIndex, endIndex, whereOql, out count);
        }
        #endregion
        #region 验证订单明细的来源字段
        /// <summary>
        /// 验证订单明细的来源字段
        /// </summary>
        private void ValiSourceDate(SaleOrderDTO sd)
        {
            // Checks the order date against the dates of its source quotations. It collects the
            // source detail ids from every line, loads the quotation headers behind them and
            // rejects the order if its date falls before the latest of those dates.
            DateTime? minDate = null;
            List<string> lstSourceRowID = new List<string>();//保存订单明细中所有来源明细ID
            foreach (SaleOrderDetailDTO detail in sd.SaleOrderDetails)
            {
                // A line counts as sourced only when its SourceVoucherDetailId is set and does not
                // print as an empty string. Each id is quoted with doubled single quotes so it can
                // go into an IN list.
                if (detail.SourceVoucherDetailId != null && !string.IsNullOrEmpty(detail.SourceVoucherDetailId.ToString()))
                {
                    lstSourceRowID.Add("'" + detail.SourceVoucherDetailId.ToString().Replace("'", "''") + "'");
                }
            }
            // Orders with no sourced lines skip the check entirely.
            if (lstSourceRowID.Count == 0) return;
            string strWhere = null;
            // A filter is built only for a quotation source type. For any other source type
            // strWhere stays null, the block below is skipped and the method returns without
            // checking.
            if (sd.SourceVoucherType.Code == VoucherType.SaleQuotation.Code)
                strWhere = "[SaleQuotationDetailDTO].id IN (" + string.Join(",", lstSourceRowID.ToArray()) + ")";
            if (strWhere != null)
            {
                // Only the quotation id and the header voucher date are requested, which is all
                // the date comparison needs.
                foreach (Ufida.T.SA.DTO.SaleQuotationDetailDTO detail in new SaleQuotationBP().FindDetailList("SaleQuotationDetailDTO.SaleQuotation.ID,SaleQuotationDetailDTO.SaleQuotation.VoucherDate", strWhere))
                {
                    // Despite its name, minDate ends up holding the latest quotation date: it is
                    // replaced whenever a later date appears.
                    if (!minDate.HasValue)
                        minDate = detail.SaleQuotation.VoucherDate;
                    else if (minDate < detail.SaleQuotation.VoucherDate)
                        minDate = detail.SaleQuotation.VoucherDate;

                }
                if (minDate.HasValue)
                {
                    // Example: sources dated day 3 and day 5 leave minDate at day 5. An order
                    // dated day 4 is then earlier than that and raises SA09043.
                    if (sd.VoucherDate < minDate)
                        throw new Ufida.T.EAP.ErrorInfo.BusinessException("SA09043");
                }
            }
        }
        #endregion

        #region 修改参照条件Oql  重写ReplaceWhereOql  ReplaceSelectFields 方法
        /// <summary>
        /// 销售订单统一参照方法的oql，组织id字段会引起报错，对这两组字段的特殊处理在这里
        /// 替换参照条件
        /// </summary>
        /// <param name="whereOql"></param>
        public string ReplaceVoucherstateWhereOql(string whereOql)
        {
            // Turns a state-code list in the filter into one OR chain of single equality terms.
            // This is applied to the DTO path first and then to the entity path, and the resulting
            // `Code='NN'` terms have the shape that ReplaceWhereOql rewrites.
            String strByVoucherstate = String.Empty;
            String strByVoucherstateTo = String.Empty;
            // The bracketed forms are rewritten to plain dotted paths so that the IndexOf searches
            // below can find them.
            whereOql = whereOql.Replace("[SaleOrderDTO.Voucherstate].", "SaleOrderDTO.Voucherstate.")
                               .Replace("[SaleOrder.Voucherstate].", "SaleOrder.Voucherstate.");

            // A match at index 0 does not enter this branch, because the test is `> 0`.
            if (whereOql.IndexOf("SaleOrderDTO.Voucherstate.Code") > 0)
            {
                // The extracted clause runs from the state-code path up to and including the first
                // ")". For `(SaleOrderDTO.Voucherstate.Code in ('09','11'))` it is
                // `SaleOrderDTO.Voucherstate.Code in ('09','11')`, and the outer closing
                // parenthesis stays in place.
                strByVoucherstate = whereOql.Substring(whereOql.IndexOf("SaleOrderDTO.Voucherstate.Code"));
                strByVoucherstate = strByVoucherstate.Substring(0, strByVoucherstate.IndexOf(")") + 1);
                // The chain starts from the always-false ` 1 = 2 `. Each OR then adds one state,
                // and if no known code is found the clause matches nothing.
                strByVoucherstateTo = " 1 = 2 ";
                // Codes are tested from '14' down to '00' by substring. For the example above,
                // '11' is appended before '09', giving ` 1 = 2 OR (...Code='11') OR
                // (...Code='09')`.
                if (strByVoucherstate.Contains("'14'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrderDTO.Voucherstate.Code='14') ";
                }
                if (strByVoucherstate.Contains("'13'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrderDTO.Voucherstate.Code='13') ";
                }
                if (strByVoucherstate.Contains("'12'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrderDTO.Voucherstate.Code='12') ";
                }
                if (strByVoucherstate.Contains("'11'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrderDTO.Voucherstate.Code='11') ";
                }
                if (strByVoucherstate.Contains("'10'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrderDTO.Voucherstate.Code='10') ";
                }
                if (strByVoucherstate.Contains("'09'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrderDTO.Voucherstate.Code='09') ";
                }
                if (strByVoucherstate.Contains("'08'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrderDTO.Voucherstate.Code='08') ";
                }
                if (strByVoucherstate.Contains("'07'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrderDTO.Voucherstate.Code='07') ";
                }
                if (strByVoucherstate.Contains("'06'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrderDTO.Voucherstate.Code='06') ";
                }
                if (strByVoucherstate.Contains("'05'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrderDTO.Voucherstate.Code='05') ";
                }
                if (strByVoucherstate.Contains("'04'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrderDTO.Voucherstate.Code='04') ";
                }
                if (strByVoucherstate.Contains("'03'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrderDTO.Voucherstate.Code='03') ";
                }
                if (strByVoucherstate.Contains("'02'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrderDTO.Voucherstate.Code='02') ";
                }
                if (strByVoucherstate.Contains("'01'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrderDTO.Voucherstate.Code='01') ";
                }
                if (strByVoucherstate.Contains("'00'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrderDTO.Voucherstate.Code='00') ";
                }
                // Every occurrence of the extracted clause text is replaced by the OR chain.
                whereOql = whereOql.Replace(strByVoucherstate, strByVoucherstateTo);
            }
            // Same expansion for the entity-level path SaleOrder.Voucherstate.Code, which is used
            // when the filter is written against the order entity rather than the DTO.
            if (whereOql.IndexOf("SaleOrder.Voucherstate.Code") > 0)
            {
                strByVoucherstate = whereOql.Substring(whereOql.IndexOf("SaleOrder.Voucherstate.Code"));
                strByVoucherstate = strByVoucherstate.Substring(0, strByVoucherstate.IndexOf(")") + 1);
                strByVoucherstateTo = " 1 = 2 ";
                if (strByVoucherstate.Contains("'14'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrder.Voucherstate.Code='14') ";
                }
                if (strByVoucherstate.Contains("'13'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrder.Voucherstate.Code='13') ";
                }
                if (strByVoucherstate.Contains("'12'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrder.Voucherstate.Code='12') ";
                }
                if (strByVoucherstate.Contains("'11'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrder.Voucherstate.Code='11') ";
                }
                if (strByVoucherstate.Contains("'10'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrder.Voucherstate.Code='10') ";
                }
                if (strByVoucherstate.Contains("'09'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrder.Voucherstate.Code='09') ";
                }
                if (strByVoucherstate.Contains("'08'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrder.Voucherstate.Code='08') ";
                }
                if (strByVoucherstate.Contains("'07'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrder.Voucherstate.Code='07') ";
                }
                if (strByVoucherstate.Contains("'06'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrder.Voucherstate.Code='06') ";
                }
                if (strByVoucherstate.Contains("'05'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrder.Voucherstate.Code='05') ";
                }
                if (strByVoucherstate.Contains("'04'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrder.Voucherstate.Code='04') ";
                }
                if (strByVoucherstate.Contains("'03'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrder.Voucherstate.Code='03') ";
                }
                if (strByVoucherstate.Contains("'02'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrder.Voucherstate.Code='02') ";
                }
                if (strByVoucherstate.Contains("'01'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrder.Voucherstate.Code='01') ";
                }
                if (strByVoucherstate.Contains("'00'"))
                {
                    strByVoucherstateTo = " " + strByVoucherstateTo + " OR (SaleOrder.Voucherstate.Code='00') ";
                }
                whereOql = whereOql.Replace(strByVoucherstate, strByVoucherstateTo);
            }
            return whereOql;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="whereOql"></param>
        /// <returns></returns>
        protected override string ReplaceWhereOql(string whereOql)
        {
            // Each pattern is a regular expression in which the dots match any character and the
            // parentheses only group. The surrounding parentheses produced by
            // ReplaceVoucherstateWhereOql therefore survive the replacement. State '09' becomes
            // state id '189' with no line that is closed, has executed quantity, or has
            // distributed quantity but nothing executed.
            whereOql = Regex.Replace(whereOql, @"(SaleOrderDTO.Voucherstate.Code='09')",
                "[SaleOrderDTO.voucherstate].id='189' and not exists ( SELECT SA_SaleOrder_b.id " +
                "FROM SA_SaleOrder_b where SaleOrderDTO.id=SA_SaleOrder_b.idSaleOrderDTO and (SA_SaleOrder_b.isClose = 1 or " +
                "(abs(isnull(SA_SaleOrder_b.executedQuantity,0))>0 or (abs(isnull(DistributionQuantity ,0)) > 0 and abs(isnull(SA_SaleOrder_b.executedQuantity,0))=0 ))))");
            // State '10' becomes state id '189' with at least one line closed or already touched,
            // and at least one open line whose executed quantity is still below its quantity or
            // that is distributed but unexecuted.
            whereOql = Regex.Replace(whereOql, @"(SaleOrderDTO.Voucherstate.Code='10')",
                "[SaleOrderDTO.voucherstate].id='189' and exists ( SELECT SA_SaleOrder_b.id FROM SA_SaleOrder_b where SaleOrderDTO.id=SA_SaleOrder_b.idSaleOrderDTO " +
                "and (SA_SaleOrder_b.isClose = 1 or (abs(isnull(SA_SaleOrder_b.executedQuantity,0))>0 or (abs(isnull(DistributionQuantity ,0)) > 0 and abs(isnull(SA_SaleOrder_b.executedQuantity,0))=0 ))))" +
                " and exists ( SELECT SA_SaleOrder_b.id FROM SA_SaleOrder_b where " +
                "SaleOrderDTO.id=SA_SaleOrder_b.idSaleOrderDTO and SA_SaleOrder_b.isClose = 0  " +
                "and (abs(isnull(SA_SaleOrder_b.executedQuantity,0))<abs(SA_SaleOrder_b.quantity) or " +
                "(abs(isnull(DistributionQuantity ,0)) > 0 and abs(isnull(SA_SaleOrder_b.executedQuantity,0))=0 ))) ");
            // State '11' becomes state id '189' with no open line still pending by the same
            // executed-below-quantity or distributed-but-unexecuted test.
            whereOql = Regex.Replace(whereOql, @"(SaleOrderDTO.Voucherstate.Code='11')",
                "[SaleOrderDTO.voucherstate].id='189' and not exists ( SELECT SA_SaleOrder_b.id FROM SA_SaleOrder_b where SaleOrderDTO.id=SA_SaleOrder_b.idSaleOrderDTO and SA_SaleOrder_b.isClose = 0  and (abs(isnull(SA_SaleOrder_b.executedQuantity,0))<abs(SA_SaleOrder_b.quantity) or (abs(isnull(DistributionQuantity ,0)) > 0 and abs(isnull(SA_SaleOrder_b.executedQuantity,0))=0 ))) ");
            // State '00' maps directly to state id '181'.
            whereOql = Regex.Replace(whereOql, @"(SaleOrderDTO.Voucherstate.Code='00')",
                "[SaleOrderDTO.voucherstate].id='181'");
            // State '02' matches orders that have any closed detail line, whatever their header
            // state.
            whereOql = Regex.Replace(whereOql, @"(SaleOrderDTO.Voucherstate.Code='02')",
                " exists (Select SA_SaleOrder_b.id from SA_SaleOrder_b"
                + " where SaleOrderDTO.id=SA_SaleOrder_b.idSaleOrderDTO and SA_SaleOrder_b.IsClose = 1)");
            // CollaborateInfo '00' means no collaborate voucher code (null counts as empty) and a
            // null collaborate state. '01' is its exact complement.
            whereOql = Regex.Replace(whereOql, @"SaleOrderDTO.CollaborateInfo='00'", "(isnull(SaleOrderDTO.collaboratevouchercode, '') = '' and SaleOrderDTO.CollaborateState is null)");
            whereOql = Regex.Replace(whereOql, @"SaleOrderDTO.CollaborateInfo='01'", "(isnull(SaleOrderDTO.collaboratevouchercode, '') <> '' or SaleOrderDTO.CollaborateState is not null)");

            // On the entity path the same states are tested per detail row instead of through
            // EXISTS, so each returned row is judged by its own line. State '09' here means an
            // open line with nothing executed, or with distributed quantity and some execution.
            whereOql = Regex.Replace(whereOql, @"(SaleOrder.Voucherstate.Code='09')",
                "SaleOrder.VoucherState='189' AND SaleOrderDetailDTO.IsClose = 0 AND (ABS(ISNULL(SaleOrderDetailDTO.executedQuantity, 0)) <= 0 AND (ABS(ISNULL(SaleOrderDetailDTO.DistributionQuantity, 0)) <= 0 OR ABS(ISNULL(SaleOrderDetailDTO.executedQuantity, 0)) != 0))");
            // Per-row state '10' requires both parts at once: the line is closed or touched, and
            // it is open and still pending. Both tests read the same row.
            whereOql = Regex.Replace(whereOql, @"(SaleOrder.Voucherstate.Code='10')",
                "SaleOrder.VoucherState='189' AND (SaleOrderDetailDTO.isClose = 1 OR (ABS(ISNULL(SaleOrderDetailDTO.executedQuantity, 0)) > 0 OR (ABS(ISNULL(SaleOrderDetailDTO.DistributionQuantity, 0)) > 0 AND ABS(ISNULL(SaleOrderDetailDTO.executedQuantity, 0)) = 0))) AND (SaleOrderDetailDTO.isClose = 0 AND (ABS(ISNULL(SaleOrderDetailDTO.executedQuantity, 0)) < ABS(SaleOrderDetailDTO.quantity) OR (ABS(ISNULL(SaleOrderDetailDTO.DistributionQuantity, 0)) > 0 AND ABS(ISNULL(SaleOrderDetailDTO.executedQuantity, 0)) = 0)))");
            // Per-row state '11' means the line is closed, or its executed quantity has reached
            // its quantity without the distributed-but-unexecuted case.
            whereOql = Regex.Replace(whereOql, @"(SaleOrder.Voucherstate.Code='11')",
                "SaleOrder.VoucherState='189' AND (SaleOrderDetailDTO.isClose = 1 OR (ABS(ISNULL(SaleOrderDetailDTO.executedQuantity, 0)) >= ABS(ISNULL(SaleOrderDetailDTO.quantity, 0)) AND (ABS(ISNULL(SaleOrderDetailDTO.DistributionQuantity, 0)) <= 0 OR ABS(ISNULL(SaleOrderDetailDTO.executedQuantity, 0)) <> 0)))");
            // Per-row states '00' and '02' become the header state id '181' and a closed-line test
            // respectively.
            whereOql = Regex.Replace(whereOql, @"(SaleOrder.Voucherstate.Code='00')",
                "[saleorder.voucherstate].id='181'");
            whereOql = Regex.Replace(whereOql, @"(SaleOrder.Voucherstate.Code='02')",
                "[SaleOrderDetailDTO].isClose = 1");
            // Entity-path version of the CollaborateInfo rewrite, with the same two complementary
            // cases.
            whereOql = Regex.Replace(whereOql, @"SaleOrder.CollaborateInfo='00'", "(isnull(SaleOrder.collaboratevouchercode, '') = '' and SaleOrder.CollaborateState is null)");
            whereOql = Regex.Replace(whereOql, @"SaleOrder.CollaborateInfo='01'", "(isnull(SaleOrder.collaboratevouchercode, '') <> '' or SaleOrder.CollaborateState is not null)");
            return whereOql;
        }

        /// <summary>
        /// Swaps requested detail stock quantities for null columns before the select runs.
        /// </summary>
        protected override string ReplaceSelectFields(string selectFields)
        {
            //解决[已生成发货单，暂未定使用](云化问题：550349)对象引用未关闭
            selectFields = selectFields.Replace("SaleOrderDTO.SaleOrderDetails.AvailableQuantity", "null as AvailableQuantity");
            // The `as` aliases keep the original column names, so consumers of the result still
            // find these columns, now holding null.
            selectFields = selectFields.Replace("SaleOrderDTO.SaleOrderDetails.ExistingQuantity", "null as ExistingQuantity");
            selectFields = selectFields.Replace("SaleOrderDTO.SaleOrderDetails.AvailableCompositionQuantity", "null as AvailableCompositionQuantity");
            selectFields = selectFields.Replace("SaleOrderDTO.SaleOrderDetails.ExistingCompositionQuantity", "null as ExistingCompositionQuantity");
            
            return selectFields;
        }
        #endregion

        #region //  获取会员信息的方法
        /// <summary>
        /// //  获取会员信息的方法
        /// </summary>
        /// <param name="whereSql"></param>
        /// <returns></returns>
        public UFTable getMemberInfo(string[] whereSql)
        {
            // Only the last element of whereSql ends up in whereOql; an empty array leaves it
            // empty.
            string whereOql = string.Empty;
            for (int i = 0; i < whereSql.Length; i++)
            {
                whereOql = whereSql[i];
            }
            // The filter text is appended after `and`, so it must be a predicate over the aliases
            // SaleOrderDTO and b. The result carries the order id together with the member's phone
            // and mail.
            string sql = @"select SaleOrderDTO.id as id,b.mobilephone as phone,b.email as mail  
                          from SA_SaleOrder SaleOrderDTO,AA_DR_Member b where SaleOrderDTO.IdMember = b.id and " + whereOql;
            // The raw SQL runs on the current DB session without going through OQL translation.
            return DBSessionFactory.getDBSession().findTable(sql);
        }
        #endregion

        #region 通过单据编号查询数据
        /// <summary>
        /// 通过单据编号查询数据,从UDT中查询，带出 SaleOrderDetails
        /// </summary>
        /// <param name="saleOrderCode">单据编号</param>
        /// <param name="selectFiled">querySQL返回的字段(如果不指定返回实体类所有DTO或参照对象属性，和表体属性集合)</param>
        /// <returns>saleOrderCode</returns>
        public Ufida.T.SA.DTO.SaleOrderDTO FindByCode(string saleOrderCode, string selectFiled)
        {
            // Forwards to Be, which loads the order by code along with its SaleOrderDetails.
            return Be.FindByCode(saleOrderCode, selectFiled);
        }
        #endregion

        #region 预收款单保存回写的方法

        /// <summary>
        /// 预收款生成销售订单
        /// </summary>
        /// <param name="arpDTO"></param>
        public void AddPreReceive(ArapReceivePaymentDTO arpDTO)
        {
            // Both pre-receive write-backs log under the same logger name at Warn level, one entry
            // before and one after the call. A missing end entry marks a write-back that threw.
            ILog log = LogManager.GetLogger("SaleOrderBP_AddPreReceive");

            log.Warn(string.Format("更新销售订单预收款单增加回写开始！预收款单号：{0},id:{1},销售订单号：{2}", arpDTO.Code, arpDTO.ID, arpDTO.SaleOrderCode));
            // SaleOrderUpdateBackByArapReceivePayment applies the pre-receive amount to the order
            // named in arpDTO.
            new SaleOrderUpdateBackByArapReceivePayment().AddPreReceive(arpDTO);
            log.Warn(string.Format("更新销售订单预收款单增加回写结束！预收款单号：{0},id:{1},销售订单号：{2}", arpDTO.Code, arpDTO.ID, arpDTO.SaleOrderCode));
        }


        /// <summary>
        /// 预收款删除生成销售订单
        /// </summary>
        /// <param name="arpDTO"></param>
        public void DeletePreReceive(ArapReceivePaymentDTO arpDTO)
        {
            // Mirrors AddPreReceive but reverses the write-back when the pre-receive voucher is
            // deleted.
            ILog log = LogManager.GetLogger("SaleOrderBP_AddPreReceive");

            log.Warn(string.Format("更新销售订单预收款单删除回写开始！预收款单号：{0},id:{1},销售订单号：{2}", arpDTO.Code, arpDTO.ID, arpDTO.SaleOrderCode));
            new SaleOrderUpdateBackByArapReceivePayment().DeletePreReceive(arpDTO);
            log.Warn(string.Format("更新销售订单预收款单删除回写结束！预收款单号：{0},id:{1},销售订单号：{2}", arpDTO.Code, arpDTO.ID, arpDTO.SaleOrderCode));
        }

        #endregion

        #region 协同回写资金支付申请单

        /// <summary>
        /// 更新关联单据
        /// </summary>
        /// <param name="collaborateVoucherType">协同方管理单据类型</param>
        /// <param name="vourcherId">记录书信ID</param>
        /// <param name="collaborateVourcherId">协同方单据ID</param>
        /// <param name="collaborateVoucherCode">协同方单据编号</param>
        /// <param name="collaborateState">协同方状态</param>
        /// <param name="ts"></param>
        public void UpdateCollaborate(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO collaborateVoucherType, object vourcherId, object collaborateVourcherId,
                        string collaborateVoucherCode, EnumItem collaborateState, string ts)
        {
            // Without a local voucher id there is nothing to update, so the call silently does
            // nothing.
            if (vourcherId == null) return;

            // The shared SCM routine gets a new empty SaleOrderDTO and the table name
            // SA_SaleOrder, so it updates sales-order rows along with the given collaborate fields
            // and ts.
            SCMCollaborate.UpdateCollaborate(collaborateVoucherType, vourcherId, collaborateVourcherId
                , collaborateVoucherCode, collaborateState, new SaleOrderDTO(), "SA_SaleOrder", ts);
        }
        #endregion

        #region 根据where描述、查询字段，获取销售订单的EAPTable
        /// <summary>
        /// 根据where描述，获取销售订单的EAPTable
        /// </summary>
        /// <param name="whereSql"></param>
        /// <returns></returns>
        public Dictionary<string, UFTable> GetSaleOrderDTOs(string whereSql)
        {
            // Forwards to a new SaleOrderForPDA. The result maps names to tables built from
            // whereSql.
            SaleOrderForPDA saleOrderPDA = new SaleOrderForPDA(this);
            return saleOrderPDA.GetSaleOrderDTOs(whereSql);
        }

        #endregion

        #region 根据查询参数  执行时查询，用于获取外部IM 单据执行情况
        /// <summary>
        /// 根据查询参数  执行时查询，用于获取外部IM 单据执行情况
        /// </summary>
        public DataTable QueryExecuting(IList<SeachItemDTO> queryParam)
        {
            // Returns null when the external-voucher query produces no table. Otherwise it returns
            // that table's DataTable.
            DataTable result = null;
            SqlWhereBuilder sqlWhereBuilder = new SqlWhereBuilder();
            // The search items are turned into SQL text first, and both that text and the raw
            // items are handed to the query object.
            string whereSql = sqlWhereBuilder.BuildSql(queryParam);

            SaleOrderExternalVoucherQuery saleOrderExternalVoucherQuery = new SaleOrderExternalVoucherQuery(whereSql, queryParam);
            var uft = saleOrderExternalVoucherQuery.QueryExecutingUFTable();
            if (uft != null)
                result = uft.DataTable;
            return result;
        }

        #endregion

        #region 销售订单删除接口
        /// <summary>
        /// 销售订单删除接口
        /// </summary>
        /// <param name="dtoList"></param>
        public void DeleteBatch(List<SaleOrderDTO> dtoList)
        {
            // One exception object gathers messages in its Data, keyed by external code. It is
            // thrown only on the failure paths below.
            BusinessException ex = new BusinessException("删除失败", string.Empty, null);
            // A single order with no external code fails at once. In a batch, such orders are
            // recorded and skipped.
            if (dtoList.Count == 1)
            {
                if (dtoList[0].ExternalCode == null || dtoList[0].ExternalCode == "")
                {
                    ex.Data.Add(dtoList[0].ExternalCode, "外部系统单据编号" + dtoList[0].ExternalCode + "在系统中不存在!");
                    throw ex;
                }
            }
            string whereSql = string.Empty;

            whereSql += " ExternalCode in ( ";
            // Builds `ExternalCode in ('c1','c2',` with quotes doubled inside each code. Example:
            // c1 and o'x give `'c1','o''x',`.
            for (int i = 0; i < dtoList.Count; i++)
            {
                if (string.IsNullOrEmpty(dtoList[i].ExternalCode))
                {
                    ex.Data.Add(dtoList[i].ExternalCode, "外部系统单据编号" + dtoList[i].ExternalCode + "在系统中不存在!");
                    continue;
                }
                whereSql += "'" + dtoList[i].ExternalCode.Replace("'", "''") + "',";
            }
            // Drops the last character, normally the trailing comma, before the list is closed.
            whereSql = whereSql.Remove(whereSql.Length - 1, 1);
            whereSql += " ) ";
            IList dtoSearchResult = new ArrayList();
            // Orders are looked up by external code through the inherited FindList.
            dtoSearchResult = FindList(whereSql);
            // When none of the codes matches, every requested code is listed in a single message
            // and the delete is refused. Codes that match only in part are not reported.
            if (dtoSearchResult.Count <= 0)
            {
                string codes = string.Empty;
                for (int i = 0; i < dtoList.Count; i++)
                {
                    codes += dtoList[i].ExternalCode + " ";
                }
                ex.Data.Add(codes, "外部系统单据编号" + codes + "在系统中不存在!");
                throw ex;
            }
            IList<SaleOrderDTO> waitDeleteDTOs = new List<SaleOrderDTO>();
            // A found order without an ID stops the whole batch before anything is deleted.
            for (int i = 0; i < dtoSearchResult.Count; i++)
            {
                var saleorderDTO = (SaleOrderDTO)dtoSearchResult[i];
                if (saleorderDTO.ID == null)
                {
                    ex.Data.Add(saleorderDTO.ExternalCode, "外部系统单据编号" + saleorderDTO.ExternalCode + "在系统中不存在!");
                    throw ex;
                }
                // The serial numbers of each order are released before the batch delete runs.
                waitDeleteDTOs.Add(dtoSearchResult[i] as SaleOrderDTO);
                (ServiceFactory.getService() as ISerialNumber).UnDoSN(saleorderDTO);
            }

            // All matched orders are deleted in one call, after every serial number has been
            // undone.
            Deletes(waitDeleteDTOs);

        }
        #endregion

        #region 获取出库单生单的外部单据编号
        /// <summary>
        /// 获取订单是否生成的出库单
        /// </summary>
        /// <param name="externalCodeList"></param>
        /// <param name="dataSource"></param>
        /// <returns>返回已经生单的订单业务数据Id</returns>
        public List<string> GetOrderID_IsSaleOut(List<string> externalCodeList, EnumItem dataSource)
        {
            // Returns the external voucher codes of orders that already have a linked record of
            // the listed types and state. Despite the method name, these are codes, not order ids.
            List<string> result = new List<string>();

            if (externalCodeList.Count == 0)
            {
                return result;
            }

            //销售订单既可以生成销售发货单也可以生成销售出库单
            var saleOrderDataSource_B2B = DataSource.B2B;
            // A null source defaults to the B2B source. Any other source returns an empty list.
            if (dataSource == null)
            {
                dataSource = saleOrderDataSource_B2B;
            }
            if (dataSource.Id != saleOrderDataSource_B2B.Id)
            {
                //如果数据来源非商城,不处理
                return result;
            }

            // Builds a comma-separated list of quoted codes with doubled single quotes; a null
            // code becomes ''.
            StringBuilder idListStr = new StringBuilder();
            foreach (string idData in externalCodeList)
            {
                if (idListStr.Length != 0)
                {
                    idListStr.Append(",");
                }
                idListStr.Append("'");
                idListStr.Append(idData == null ? null : idData.Replace("'", "''"));
                idListStr.Append("'");
            }


            // Joins order lines to the source-relation table and then to the records it points to.
            // Only lines whose DataSource equals the given source are kept.
            string sql = @"select SA_SaleOrder.ExternalVoucherCode,SA_SaleOrder.ID  from SA_SaleOrder_b inner join SA_SaleOrder on SA_SaleOrder_b.idSaleOrderDTO = SA_SaleOrder.id
                            inner join ST_RDRecordSourceRelation on ST_RDRecordSourceRelation.idsourcevouchertype = {0} and ST_RDRecordSourceRelation.sourceVoucherDetailId = SA_SaleOrder_b.id
                            inner join ST_RDRecord on ST_RDRecordSourceRelation.voucherId = ST_RDRecord.id and ST_RDRecord.idvouchertype in ({1},{2}) and ST_RDRecord.voucherState = {3}
                            where SA_SaleOrder_b.DataSource = {4} and SA_SaleOrder.ExternalVoucherCode in ({5}) 
                            ";

            // The fixed numeric ids are filled into placeholders {0} to {3}, the source id into
            // {4} and the quoted code list into {5}.
            sql = string.Format(sql, "43", "19", "65", "189", dataSource.Id, idListStr.ToString());

            UFTable dt = DBSessionFactory.getDBSession().findTable(sql);
            if (dt == null || dt.Count == 0)
            {
                return result;
            }

            // There is one row per matching line and record pair, so a code can appear more than
            // once in the result.
            foreach (var dataRow in dt.DataTable.Rows)
            {
                result.Add(((System.Data.DataRow)dataRow)["ExternalVoucherCode"].ToString());
            }

            return result;
        }
        #endregion

        #region 发货执行情况赋值
        /// <summary>
        /// Fills the executed-quantity detail of each order in the dictionary.
        /// </summary>
        public void SetExcutedDetailTable(Dictionary<string, SaleOrderDTO> dtoList)
        {
            // A new SaleOrderValidate does the work on the dictionary's DTOs.
            SaleOrderValidate saleOrderValidateBP = new SaleOrderValidate();
            saleOrderValidateBP.SetExcutedDetailTable(dtoList);
        }
        #endregion

        #region 在OpenAPI层记录入参、出参日志
        /// <summary>
        /// Returns a result carrying code "0" and an empty message.
        /// </summary>
        public object WriteOpenApiLogForExternalSystem(string externalMethodName, object requestParam, object response)
        {
            var resultDTO = new APIResultDTO();
            resultDTO.AddCode("0").AddMessage("");
            return resultDTO;
        }
        #endregion

        #region 保存失败补偿机制
        /// <summary>
        /// 保存失败补偿机制
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public object CompensationMechanism(SaleOrderDTO dto)
        {
            // The helper is built from the DTO and then runs the compensation on that same DTO.
            // Code "0" comes back only if it does not throw.
            var helper = new SABEHelper<SaleOrderDTO, SaleOrderDetailDTO>(dto);
            helper.CompensationMechanism(dto);
            var resultDTO = new APIResultDTO();
            resultDTO.AddCode("0").AddMessage("");
            return resultDTO;
        }
        #endregion

        #region 上传附件Api（外部系统）
        /// <summary>
        /// 上传附件于单据外部系统
        /// </summary>
        public void AttachmentUpload(string ExternVoucherCode, List<AttachmentInfo> attachmentInfos)
        {
            // The attachment service comes from the service factory cast to IAttachmentService.
            IAttachmentService attachmentServices = ServiceFactory.getService() as IAttachmentService;
            try
            {
                var voucherID = GetVoucherIDByExternVoucherCode(ExternVoucherCode); //此处是业务单据的id

                // An external code with no matching order raises SA_DHSC_001 before any attachment
                // is touched.
                if (string.IsNullOrEmpty(voucherID))
                {
                    throw new BusinessException("SA_DHSC_001");
                }

                #region 准备构建附件入参           
                // Each attachment is stamped with the SaleOrder template, the order id, the
                // current user, the login date and source type DHSC.
                if (attachmentInfos.Count > 0)
                {
                    foreach (var attachInfo in attachmentInfos)
                    {
                        attachInfo.TemplateName = "SaleOrder";  //此处是业务单据模板名称
                        attachInfo.AssociateID = voucherID;  //此处是业务单据的id
                        attachInfo.Creater = SCMSystem.GetUserName();
                        attachInfo.CreateTime = SCMDate.GetLoginDate();
                        attachInfo.SourceType = "DHSC";
                    }
                }
                #endregion

                // The service is called even when the list is empty, with the same template,
                // source type and order id that were stamped above.
                attachmentServices.OuterAttachmentCollaborate("SaleOrder", "DHSC", voucherID, attachmentInfos);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region 新增销售订单(调用电商平台接口)
        /// <summary>
        /// Creates an order for an external channel. It asks CreateForExternal to create the member
        /// automatically through the isAutoCreateMember flag.
        /// </summary>
        public void CreateSaleOrder(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO)
        {
            var parameters = new System.Collections.Generic.Dictionary<string, object>();
            parameters.Add("isAutoCreateMember", true);
            CreateForExternal(saleOrderDTO, parameters);
        }
        #endregion
        #region  根据外部单据编码获取订单单据ID--根据外部单据编号获取单据id
        //根据外部单据编号获取单据id
        private string GetVoucherIDByExternVoucherCode(string externVoucherCode)
        {
            // A null code formats as an empty string, so it matches orders whose
            // ExternalVoucherCode is ''.
            string sql = string.Format("select id from SA_SaleOrder where ExternalVoucherCode ='{0}'", externVoucherCode == null ? null : externVoucherCode.Replace("'", "''"));
            var externTempUFTable = DBSessionFactory.getDBSession().findTable(sql);
            // Reads the id column of the returned table, or returns null when nothing matched.
            if (externTempUFTable != null && externTempUFTable.Count > 0)
            {
                return externTempUFTable["id"].ToString();
            }
            return null;
        }
        #endregion
    }
}
