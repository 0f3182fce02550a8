/*
 * Builds the pick-list of sale orders that another voucher type is created from, and returns the
 * order heads and order lines as two tables. For code "DI1015" it first rewrites placeholder
 * tokens in the caller's field and order lists. It then collects OQL predicates in a list, chosen
 * by the target voucher code and by flag keys in otherconditions, joins them with AND, and puts a
 * member-validity condition in front. The line query runs first and is capped at
 * SCMOption.SelectCount. The paired quantity columns of fixed-ratio units are then aligned.
 * Finally the heads are fetched, restricted to the order IDs found in the returned lines, and
 * paged when CurrentPage is given.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Data;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.AA.DTO;
using Ufida.T.UA.SA;

using Ufida.T.SA.DTO;
using Ufida.T.SA.BE;
using Ufida.T.SCM.Base;
using Ufida.T.BAP.Base;

namespace Ufida.T.SA.BP
{
    /// <summary>
    /// 销售订单业务逻辑层类。由该类可以对销售订单进行各种业务操作。
    /// </summary>
    public partial class SaleOrderBP : AbstractSalesBP<SaleOrder, SaleOrderDTO, SaleOrderDetailDTO>
    {
        #region 方法重载

        /// <summary>
        /// 选单查询
        /// </summary>
        /// <param name="voucherTypeDTO">单据类型</param>
        /// <param name="destBusiType">目的单据业务类型, 可以为null</param>
        /// <param name="headFields">表头Field</param>
        /// <param name="bodyFields">表体Field</param>
        /// <param name="whereOql">条件Oql</param>
        /// <param name="otherconditions">其他条件参数</param>
        /// <param name="headOrderFields">表头排序条件</param>
        /// <param name="bodyOrderFields">表体排序条件</param>
        /// <returns>返回表头表体</returns>
        public UFTable[] FindForSelection(VoucherTypeDTO voucherTypeDTO, BusiTypeDTO destBusiType, 
                                        string headFields, string bodyFields, string whereOql, 
                                        IDictionary<string, object> otherconditions,
                                        string headOrderFields, string bodyOrderFields)
        {

            // A null dictionary is replaced so the many ContainsKey calls below cannot throw. An
            // empty dictionary also takes the Count == 0 branch of the purchase-quantity block
            // further down.
            if(otherconditions==null)
                otherconditions = new Dictionary<string, object>();
            // Only for code "DI1015" do the caller's lists carry generic tokens such as {Voucher},
            // {VoucherDetail} and {VoucherTypeID}. They are rewritten here to the sale-order
            // entity and DTO names. Other codes pass their lists through unchanged.
            if (voucherTypeDTO.Code.Equals("DI1015"))
            {
                // The specific tokens {Voucher}.VoucherType and {Voucher}.Store.Name are replaced
                // before the bare {Voucher}, because both start with it and would no longer match
                // afterwards. They become string literals, so the head returns constant columns
                // for them.
                headFields = headFields.Replace("{Voucher}.VoucherType", "'" + VoucherType.SaleOrder.Name + "'")
                                       .Replace("{Voucher}.Store.Name", "''")
                                      .Replace("{Voucher}", "SaleOrderDTO");
                // The same order applies here: voucherid is mapped to idSaleOrderDTO before the
                // general {VoucherDetail} token is replaced. The sale order type ID is inlined as
                // a quoted string.
                bodyFields = bodyFields.Replace("{VoucherDetail}.voucherid", "{VoucherDetail}.idSaleOrderDTO")
                                      .Replace("{VoucherDetail}", "SaleOrderDetailDTO")
                                      .Replace("{VoucherTypeID}", "'" + VoucherType.SaleOrder.ID.ToString() + "'");
                // The where clause uses the entity name SaleOrder, while the head and line field
                // lists use the DTO names.
                whereOql = whereOql.Replace("{Voucher}", "SaleOrder");
                headOrderFields = headOrderFields.Replace("{Voucher}", "SaleOrderDTO")
                                    .Replace("{VoucherDetail}", "SaleOrderDetailDTO");
                bodyOrderFields = bodyOrderFields.Replace("{Voucher}", "SaleOrder")
                                    .Replace("{VoucherDetail}", "SaleOrderDetailDTO")
                                    .Replace("{VoucherDetail.Voucher}", "SaleOrderDetailDTO.SaleOrder");
            }
            // 增加计量单位及其换算类型字段
            bodyFields += ",SaleOrderDetailDTO.idUnit as UnitID,Unit.ChangeType1 as Unit_ChangeType1";

            // This extra head column is added only when both logistics options are on, so the head
            // columns depend on SCMOption as well as on the caller.
            if (SCMOption.IsLMEnable && SCMOption.IsUseTransportDistribution)
            {
                headFields += ",SaleOrderDTO.DistributionMode.Name AS DistributionMode_Name";
            }

            // 设置查询条件
            List<string> list = new List<string>();
            // Every entry in list must be a complete boolean expression, because all entries are
            // joined with " AND " further down. The caller's whereOql goes in first; after that
            // the whereOql variable is reused as scratch for each generated predicate.
            if (!String.IsNullOrEmpty(whereOql)) {
                list.Add(whereOql);
            }
            // Data permission: code "LM01" takes its SQL from SCMLMDelivery for code "SA03", and
            // every other code uses FindVoucherAuth. An empty result adds no predicate.
            string voucherAuthSql = string.Empty;
            if (!voucherTypeDTO.Code.Equals("LM01")) {
                voucherAuthSql = FindVoucherAuth(voucherTypeDTO);
            } else {
                voucherAuthSql = Ufida.T.SCM.Base.LM.SCMLMDelivery.GetSelectVoucherAuthSql("SA03");
            }
            if (!string.IsNullOrEmpty(voucherAuthSql))
            {
                list.Add(voucherAuthSql);
            }
            // The idbusinesstype '65' filter applies to every target except sale delivery and sale
            // out. For "ST3007" it applies only when destBusiType is the common delivery type; for
            // example, ST3007 with a null destBusiType gets no such filter.
            if (voucherTypeDTO.Code != VoucherType.SaleDelivery.Code && voucherTypeDTO.Code != VoucherType.SaleOut.Code)
            {
                if (voucherTypeDTO.Code != "ST3007" || (voucherTypeDTO.Code == "ST3007" && destBusiType != null && destBusiType.Code == DTO.SaleDeliveryBusinessType.Common.Code))
                {
                    list.Add("SaleOrder.idbusinesstype='65'");
                }
            }
            // With the exceeding-order-on-delivery option on and no ShowFinished key, lines whose
            // ExecutedQuantity pair counts as finished are dropped. This covers the listed
            // targets, including ST3007 with a null or common destination type. The trans voucher
            // code is compared ignoring case.
            if (Ufida.T.SCM.Base.SCMOption.IsExceedingOrderWhenDelivery() && !otherconditions.ContainsKey("ShowFinished") &&
                (voucherTypeDTO.Code == VoucherType.SaleDelivery.Code || voucherTypeDTO.Code == VoucherType.PackBox.Code || (voucherTypeDTO.Code == VoucherType.SaleOut.Code && destBusiType != null && destBusiType.Code == DTO.SaleDeliveryBusinessType.Common.Code)
                || (voucherTypeDTO.Code == VoucherType.ManufactureOrder.Code || voucherTypeDTO.Code == "MP04" || voucherTypeDTO.Code == "OM04" || voucherTypeDTO.Code == "ST3015" || voucherTypeDTO.Code == VoucherType.OutSourceOrder.Code || voucherTypeDTO.Code == VoucherType.MrpVoucher.Code || voucherTypeDTO.Code.Equals("ST3007") && (destBusiType == null || destBusiType.Code == DTO.SaleDeliveryBusinessType.Common.Code)
                || string.Compare(voucherTypeDTO.Code,VoucherType.TransVoucher.Code,StringComparison.OrdinalIgnoreCase) == 0)))
            {
                whereOql = Ufida.T.UA.SA.QuantityUtil.GenerateUnExecuteFinishedSql(typeof(SaleOrderDetailDTO), "ExecutedQuantity", "ExecutedQuantity2");

                if (!String.IsNullOrEmpty(whereOql)) {
                    list.Add(whereOql);
                }
            }

            // With the option off, the same executed-quantity filter is limited to the
            // production-related targets. The two blocks cannot both run, so this predicate is
            // added at most once per call.
            if (!Ufida.T.SCM.Base.SCMOption.IsExceedingOrderWhenDelivery() && !otherconditions.ContainsKey("ShowFinished")
                && (voucherTypeDTO.Code == VoucherType.ManufactureOrder.Code || voucherTypeDTO.Code == "MP04" ||
                    voucherTypeDTO.Code == "OM04" || voucherTypeDTO.Code == "ST3015" ||
                    voucherTypeDTO.Code == VoucherType.OutSourceOrder.Code || voucherTypeDTO.Code == VoucherType.MrpVoucher.Code))
            {
                whereOql = Ufida.T.UA.SA.QuantityUtil.GenerateUnExecuteFinishedSql(typeof(SaleOrderDetailDTO), "ExecutedQuantity", "ExecutedQuantity2");

                if (!String.IsNullOrEmpty(whereOql))
                {
                    list.Add(whereOql);
                }
            }

            // Distribution targets measure completion by the DistributionQuantity pair instead of
            // the executed quantity.
            if (!otherconditions.ContainsKey("ShowFinished") && voucherTypeDTO.Code == VoucherType.Distribution.Code)
            {
                whereOql = Ufida.T.UA.SA.QuantityUtil.GenerateUnExecuteFinishedSql(typeof(SaleOrderDetailDTO), "DistributionQuantity", "DistributionQuantity2");

                if (!String.IsNullOrEmpty(whereOql))
                {
                    list.Add(whereOql);
                }
            }

            // Purchase order and requisition targets also get the executed-quantity filter unless
            // ShowFinished is present.
            if (!otherconditions.ContainsKey("ShowFinished"))
            {
                if (voucherTypeDTO.Code == VoucherType.PurchaseOrder.Code || voucherTypeDTO.Code == VoucherType.PurchaseRequisition.Code)
                {
                    whereOql = Ufida.T.UA.SA.QuantityUtil.GenerateUnExecuteFinishedSql(typeof(SaleOrderDetailDTO), "ExecutedQuantity", "ExecutedQuantity2");
                    if (!String.IsNullOrEmpty(whereOql))
                        list.Add(whereOql);
                }
            }

            // This block is controlled by the ExecTransfer key rather than ShowFinished. A trans
            // voucher can therefore receive both this transfer-quantity predicate and the
            // executed-quantity predicate from the option block above.
            if (!otherconditions.ContainsKey("ExecTransfer") && voucherTypeDTO.Code == VoucherType.TransVoucher.Code)
            {
                whereOql = Ufida.T.UA.SA.QuantityUtil.GenerateUnExecuteFinishedSql(typeof(SaleOrderDetailDTO), "TransferQuantity", "TransferQuantity2");

                if (!String.IsNullOrEmpty(whereOql))
                {
                    list.Add(whereOql);
                }
            }

            //增加是否打包判断；如果显示未完成的订单，且当前单据类型是打包单，那么剔除打包完成的订单
            if (!otherconditions.ContainsKey("HasPacked") && voucherTypeDTO.Code == VoucherType.PackBox.Code)
            {
                // Pack box targets drop lines whose PackBoxQuantity pair is finished unless
                // HasPacked is present.
                whereOql = Ufida.T.UA.SA.QuantityUtil.GenerateUnExecuteFinishedSql(typeof(SaleOrderDetailDTO), "PackBoxQuantity", "PackBoxQuantity2");

                if (!String.IsNullOrEmpty(whereOql)) {
                    list.Add(whereOql);
                }
            }

            #region 生产订单特殊处理 销售订单完工产品(采购数量、生成生产订单、生成生产订单可以为空)
            // The appended "or isnull(Quantity,0)=0" keeps lines with a zero or null quantity even
            // when the quantity test would drop them. A non-empty dictionary makes the purchase
            // filter depend on the Manufacture and Show… keys. An empty one always filters
            // purchase targets on purchaseQuantity.
            if (otherconditions.Count > 0)
            {
                if (!otherconditions.ContainsKey("Manufacture"))
                {
                    if (!otherconditions.ContainsKey("ShowPurchaseFinished") && (voucherTypeDTO.Code == VoucherType.PurchaseOrder.Code || voucherTypeDTO.Code == VoucherType.PurchaseRequisition.Code))
                    {
                        whereOql = Ufida.T.UA.SA.QuantityUtil.GenerateUnExecuteFinishedSql(typeof(SaleOrderDetailDTO), "purchaseQuantity", "purchaseQuantity2");
                        if (!String.IsNullOrEmpty(whereOql))
                            list.Add("(" + whereOql + " or (isnull(SaleOrderDetailDTO.Quantity,0)=0))");
                    }
                }
                else if (!otherconditions.ContainsKey("ShowMPPurchaseFinished") && (voucherTypeDTO.Code == VoucherType.PurchaseOrder.Code ||
                                    voucherTypeDTO.Code == VoucherType.PurchaseRequisition.Code || voucherTypeDTO.Code == VoucherType.ManufactureOrder.Code ||
                                    voucherTypeDTO.Code == "MP04" || voucherTypeDTO.Code == "OM04" || voucherTypeDTO.Code == "ST3015" ||
                                     voucherTypeDTO.Code == VoucherType.OutSourceOrder.Code || voucherTypeDTO.Code == VoucherType.MrpVoucher.Code))
                {
                    // The two arrays are paired by index: purchaseQuantity goes with
                    // purchaseQuantity2, and ManufactureQuantity goes with ManufactureQuantity2.
                    // Both arrays must keep the same length and order.
                    string[] sourceFieldNames = new string[] { "purchaseQuantity", "ManufactureQuantity" };
                    string[] targetFieldNames = new string[] { "purchaseQuantity2", "ManufactureQuantity2" };
                    whereOql = Ufida.T.UA.SA.QuantityUtil.GenerateUnExecuteFinishedSql(typeof(SaleOrderDetailDTO), sourceFieldNames, targetFieldNames);
                    if (!String.IsNullOrEmpty(whereOql))
                        list.Add("(" + whereOql + " or (isnull(SaleOrderDetailDTO.Quantity,0)=0))");
                }
            }
            else
            {
                if (voucherTypeDTO.Code == VoucherType.PurchaseOrder.Code || voucherTypeDTO.Code == VoucherType.PurchaseRequisition.Code)
                {
                    whereOql = Ufida.T.UA.SA.QuantityUtil.GenerateUnExecuteFinishedSql(typeof(SaleOrderDetailDTO), "purchaseQuantity", "purchaseQuantity2");
                    if (!String.IsNullOrEmpty(whereOql))
                        list.Add("(" + whereOql + " or (isnull(SaleOrderDetailDTO.Quantity,0)=0))");
                }
            }
            #endregion 生产订单特殊处理 销售订单完工产品(采购数量、生成生产订单、生成生产订单可以为空)

            // For the purchase requisition voucher, the summed expressions
            // ExecutedQuantity+DistributionQuantity and purchaseQuantity are tested as two
            // separate predicates. A line must pass both.
            if (!voucherTypeDTO.Code.Equals("DI1015") && voucherTypeDTO.Code == VoucherType.PraVoucher.Code)
            {
                whereOql = Ufida.T.UA.SA.QuantityUtil.GenerateUnExecuteFinishedSql(typeof(SaleOrderDetailDTO), "ExecutedQuantity+DistributionQuantity", "ExecutedQuantity2+DistributionQuantity2");
                if (!String.IsNullOrEmpty(whereOql))
                    list.Add(whereOql);
                whereOql = Ufida.T.UA.SA.QuantityUtil.GenerateUnExecuteFinishedSql(typeof(SaleOrderDetailDTO), "purchaseQuantity", "purchaseQuantity2");
                if (!String.IsNullOrEmpty(whereOql))
                    list.Add(whereOql);
            }
            //生成采购申请单按钮：增加显示已生成的订单参数
            if (!otherconditions.ContainsKey("ShowPRAFinished"))
            {
                // Without ShowPRAFinished, lines already flagged HasPRA are hidden for the
                // requisition and MRP targets. Unlike the HasMRP test below, a null HasPRA is not
                // treated as 0 here.
                if (voucherTypeDTO.Code == VoucherType.PraVoucher.Code || voucherTypeDTO.Code == BusinessVoucherTypeEnum.MP.MRPVoucherDTO.Code)
                {
                    whereOql = " SaleOrderDetailDTO.HasPRA = 0";
                    list.Add(whereOql);
                }
            }
            //增加显示已生成MRP的订单参数
            if (!otherconditions.ContainsKey("ShowMRPFinished"))
            {
                // A null HasMRP is treated as 0, so lines never flagged stay selectable.
                if (voucherTypeDTO.Code == VoucherType.PurchaseOrder.Code ||
                    voucherTypeDTO.Code == VoucherType.PurchaseRequisition.Code ||
                    voucherTypeDTO.Code == VoucherType.ManufactureOrder.Code ||
                    voucherTypeDTO.Code == VoucherType.OutSourceOrder.Code ||
                    voucherTypeDTO.Code == VoucherType.MrpVoucher.Code ||
                    voucherTypeDTO.Code == VoucherType.PraVoucher.Code ||
                    voucherTypeDTO.Code == "MP04" ||
                    voucherTypeDTO.Code == "OM04")
                {
                    whereOql = " ISNULL(SaleOrderDetailDTO.HasMRP,0) = 0";
                    list.Add(whereOql);
                }
            }

            // Purchase order and requisition targets always get HasPRA = 0, whatever keys are set.
            // This can repeat the same predicate added above, which AND leaves harmless.
            if (voucherTypeDTO.Code == VoucherType.PurchaseOrder.Code || voucherTypeDTO.Code == VoucherType.PurchaseRequisition.Code)
            {
                whereOql = " SaleOrderDetailDTO.HasPRA = 0";
                list.Add(whereOql);
            }

            // The currency ID is inlined as a quoted literal with each single quote doubled, so a
            // quote in the value stays inside the literal. A missing key or an empty value adds
            // nothing.
            if (otherconditions.ContainsKey("CurrencyID") && !String.IsNullOrEmpty(otherconditions["CurrencyID"].ToString()))
            {
                list.Add("SaleOrderDetailDTO.SaleOrder.idcurrency = '"
                     + otherconditions["CurrencyID"].ToString().Replace("'", "''") + "'");
            }


            // IsOrigSaleDispatch is cast directly, so it must hold a boxed bool.
            // IsOrigSaleDelivery is read by its text, so both true and "True" count.
            bool isOrigSaleDispatch = false;
            if (otherconditions.ContainsKey("IsOrigSaleDispatch"))
            {
                isOrigSaleDispatch = (bool)otherconditions["IsOrigSaleDispatch"];
            }
            bool isOrigSaleDelivery = false;
            if(otherconditions.ContainsKey("IsOrigSaleDelivery"))
            {
                isOrigSaleDelivery = otherconditions["IsOrigSaleDelivery"].ToString().ToLower() == "true" ;
            }
            // Either flag limits the list to orders dated before SaleOption.SystemInuseDate.
            if (isOrigSaleDelivery || isOrigSaleDispatch)
            {
                list.Add("SaleOrderDetailDTO.SaleOrder.VoucherDate < " +
                         TPDateTime.ToSQL(SaleOption.SystemInuseDate, TPDateTime.ToSQLStyle.All));
            }

            
            // For "ST3007", lines with a non-empty PromotionBatchMemo are excluded; a null memo
            // counts as empty.
            if (voucherTypeDTO.Code == "ST3007")
            {
                list.Add(" ISNULL(SaleOrderDetailDTO.PromotionBatchMemo,'')='' ");
            }
            // An empty list yields an empty string, which the next step checks for before adding "
            // And ".
            whereOql = String.Join(" AND ", list.ToArray());

            #region 会员登记条件
            // The factory condition comes first, memberwhere is appended directly after it since
            // it starts with " and", and the collected predicates follow. For example, "A" plus
            // list [B, C] gives "A and(...) And B AND C".
            string memberCondition = FindSaleOrderFactory.GetFindForSelectionInstance(voucherTypeDTO, destBusiType).GetFindCondition(new Dictionary<string, object>());
            // loginDate is used in both the line and head member checks. A member passes when
            // effectivedate ≤ login date ≤ expirationdate, and a null bound is open. Orders
            // without a member always pass.
            var loginDate = TPDateTime.ToSQL(this.UserInfo.LoginDate);
            string memberwhere = $" and( SaleOrder.IdMember IS NULL OR ([SaleOrder.Member].expirationdate is null or [SaleOrder.Member].expirationdate>={loginDate}) and ([SaleOrder.Member].effectivedate is null or [SaleOrder.Member].effectivedate<={loginDate}))";
            whereOql = memberCondition + memberwhere + (string.IsNullOrEmpty(whereOql) ? string.Empty : " And " + whereOql);
            #endregion

            // A caller-supplied ordering gets " order by " put in front, so callers pass the bare
            // column list.
            if (string.IsNullOrEmpty(headOrderFields))
                headOrderFields = " order by Code";
            else headOrderFields = " order by " + headOrderFields;

            if (string.IsNullOrEmpty(bodyOrderFields))
                bodyOrderFields = " order by SaleOrder.Code,Code";
            else bodyOrderFields = " order by " + bodyOrderFields;
            //表体尾部加入code和SeleOrderCode字段做排序
            bodyFields = string.Concat(bodyFields, ",[SaleOrderDetailDTO].Code As Code,[SaleOrder].Code AS SaleOrder_Code");

            // "Top N" goes in front of the field list, so at most SelectCount lines are returned.
            // Heads are taken only from the returned lines, so an order appears only if one of its
            // lines is in this set.
            bodyFields = string.Format(" Top {0} {1} ", SCMOption.SelectCount, bodyFields);

            // The line query must run before the head query, because the head filter is built from
            // the order IDs in these rows.
            UFTable bodyTable = Be.FindDetailTable(bodyFields, whereOql + bodyOrderFields);

            // Aligns the main-unit and second-unit current quantities for units whose
            // Unit_ChangeType1 (the column added above) is the fixable type. Rows for "DI1015" are
            // left as queried.
            foreach (DataRow aRow in bodyTable.DataTable.Rows)
            {
                if (voucherTypeDTO.Code.Equals("DI1015"))
                    continue;

                // Column-existence checks guard against lists that lack these columns. The
                // ToString().Trim() length test skips DBNull, and the (decimal) casts need the
                // values boxed as decimal.
                if (aRow["Unit_ChangeType1"].ToString() != string.Empty && aRow["Unit_ChangeType1"].ToString() == DTO.UnitChangeType.Fixable.Id)
                {
                    // For delivery, a zero CurrentDeliveryQuantity zeroes the second-unit value,
                    // and a full quantity copies Quantity2. Example: Quantity 10, Quantity2 2,
                    // CurrentDeliveryQuantity 10 gives CurrentDeliveryQuantity2 = 2. The reverse
                    // pass below then sees 2 = Quantity2 and sets 10 again, so the order keeps
                    // both sides consistent.
                    if (voucherTypeDTO.Code == VoucherType.SaleDelivery.Code)
                    {
                        if (aRow.Table.Columns["CurrentDeliveryQuantity"] != null && aRow["CurrentDeliveryQuantity"] != null &&
                                aRow["CurrentDeliveryQuantity"].ToString().Trim().Length != 0 && (decimal)aRow["CurrentDeliveryQuantity"] == 0)
                        {
                            aRow["CurrentDeliveryQuantity2"] = 0;
                        }
                        else if (aRow.Table.Columns["CurrentDeliveryQuantity"] != null && aRow["CurrentDeliveryQuantity"] != null &&
                                aRow["CurrentDeliveryQuantity"].ToString().Trim().Length != 0 &&
                                aRow.Table.Columns["Quantity"] != null && aRow["Quantity"] != null &&
                                aRow["Quantity"].ToString().Trim().Length != 0 &&
                                (decimal)aRow["CurrentDeliveryQuantity"] == (decimal)aRow["Quantity"] &&
                                aRow.Table.Columns["CurrentDeliveryQuantity2"] != null && aRow.Table.Columns["Quantity2"] != null)
                        {
                            aRow["CurrentDeliveryQuantity2"] = (decimal)aRow["Quantity2"];
                        }

                        if (aRow.Table.Columns["CurrentDeliveryQuantity2"] != null && aRow["CurrentDeliveryQuantity2"] != null &&
                            aRow["CurrentDeliveryQuantity2"].ToString().Trim().Length != 0 && (decimal)aRow["CurrentDeliveryQuantity2"] == 0)
                        {
                            aRow["CurrentDeliveryQuantity"] = 0;
                        }
                        else if (aRow.Table.Columns["CurrentDeliveryQuantity2"] != null && aRow["CurrentDeliveryQuantity2"] != null &&
                            aRow["CurrentDeliveryQuantity2"].ToString().Trim().Length != 0 &&
                            aRow.Table.Columns["Quantity2"] != null && aRow["Quantity2"] != null &&
                            aRow["Quantity2"].ToString().Trim().Length != 0 &&
                            (decimal)aRow["CurrentDeliveryQuantity2"] == (decimal)aRow["Quantity2"] &&
                            (aRow.Table.Columns["CurrentDeliveryQuantity"] != null && aRow.Table.Columns["Quantity"] != null))
                        {
                            aRow["CurrentDeliveryQuantity"] = (decimal)aRow["Quantity"];
                        }
                    }
                    else if (voucherTypeDTO.Code == VoucherType.SaleOut.Code)
                    {
                        if (aRow.Table.Columns["CurrentSaleOutQuantity"] != null && aRow["CurrentSaleOutQuantity"] != null &&
                                aRow["CurrentSaleOutQuantity"].ToString().Trim().Length != 0 && (decimal)aRow["CurrentSaleOutQuantity"] == 0)
                        {
                            aRow["CurrentSaleOutQuantity2"] = 0;
                        }
                        else if (aRow.Table.Columns["CurrentSaleOutQuantity"] != null && aRow["CurrentSaleOutQuantity"] != null &&
                                aRow["CurrentSaleOutQuantity"].ToString().Trim().Length != 0 &&
                                aRow.Table.Columns["Quantity"] != null && aRow["Quantity"] != null &&
                                aRow["Quantity"].ToString().Trim().Length != 0 &&
                                (decimal)aRow["CurrentSaleOutQuantity"] == (decimal)aRow["Quantity"] &&
                                aRow.Table.Columns["CurrentSaleOutQuantity2"] != null && aRow.Table.Columns["Quantity2"] != null)
                        {
                            aRow["CurrentSaleOutQuantity2"] = (decimal)aRow["Quantity2"];
                        }

                        if (aRow.Table.Columns["CurrentSaleOutQuantity2"] != null && aRow["CurrentSaleOutQuantity2"] != null &&
                            aRow["CurrentSaleOutQuantity2"].ToString().Trim().Length != 0 && (decimal)aRow["CurrentSaleOutQuantity2"] == 0)
                        {
                            aRow["CurrentSaleOutQuantity"] = 0;
                        }
                        else if (aRow.Table.Columns["CurrentSaleOutQuantity2"] != null && aRow["CurrentSaleOutQuantity2"] != null &&
                            aRow["CurrentSaleOutQuantity2"].ToString().Trim().Length != 0 &&
                            aRow.Table.Columns["Quantity2"] != null && aRow["Quantity2"] != null &&
                            aRow["Quantity2"].ToString().Trim().Length != 0 &&
                            (decimal)aRow["CurrentSaleOutQuantity2"] == (decimal)aRow["Quantity2"] &&
                            (aRow.Table.Columns["CurrentSaleOutQuantity"] != null && aRow.Table.Columns["Quantity"] != null))
                        {
                            aRow["CurrentSaleOutQuantity"] =(decimal)aRow["Quantity"];
                        }
                    }
                    else if (voucherTypeDTO.Code == VoucherType.PurchaseOrder.Code || voucherTypeDTO.Code == VoucherType.PurchaseRequisition.Code)
                    {
                        if (aRow.Table.Columns["CurrentPruchaseQuantity"] != null && aRow["CurrentPruchaseQuantity"] != null &&
                                aRow["CurrentPruchaseQuantity"].ToString().Trim().Length != 0 && (decimal)aRow["CurrentPruchaseQuantity"] == 0)
                        {
                            aRow["CurrentPruchaseQuantity2"] = 0;
                        }
                        if (aRow.Table.Columns["CurrentPruchaseQuantity2"] != null && aRow["CurrentPruchaseQuantity2"] != null &&
                            aRow["CurrentPruchaseQuantity2"].ToString().Trim().Length != 0 && (decimal)aRow["CurrentPruchaseQuantity2"] == 0)
                        {
                            aRow["CurrentPruchaseQuantity"] = 0;
                        }
                    }
                }
            }

            // The distinct order IDs of the returned lines are collected as quoted literals for
            // the head's IN list. "DI1015" rows are read from the voucherid column, and all others
            // from IdSaleOrderDTO.
            var tableList = new List<string>();
            //表头按表体中的销售订单过滤
            foreach (DataRow aRow in bodyTable.DataTable.Rows)
            {
                string id = voucherTypeDTO.Code.Equals("DI1015") ? $"'{aRow["voucherid"].ToString()}'" : $"'{aRow["IdSaleOrderDTO"].ToString()}'";
                if (!tableList.Contains(id))
                    tableList.Add(id);
            }
            // "1=0 " keeps the head query valid but empty when no line rows came back.
            string headWhereOql = $"1=0 ";
            if (tableList.Count > 0)
            {
                headWhereOql = $"SaleOrderDTO.ID IN ({string.Join(",", tableList.ToArray())})";
            }

            //会员登记条件
            string headmemberwhere = $" and( SaleOrderDTO.IdMember IS NULL OR (Member.expirationdate is null or {loginDate}<=Member.expirationdate) and (Member.effectivedate is null or {loginDate}>=Member.effectivedate)\r\n                                                         and Member.memberstate='1636')";
            headWhereOql += headmemberwhere;
            UFTable headTable = null;

            // Paging is used only when CurrentPage is present. Pages start at 0 and the size
            // defaults to 20 unless PageSize is given. Distinct is set only on this paged query.
            if (otherconditions.ContainsKey("CurrentPage"))
            {
                int currentPage = 0;     //当前第几页  起始为0
                int pageSize = 20;       //每页多少条

                currentPage = Convert.ToInt32(otherconditions["CurrentPage"]);
                if (otherconditions.ContainsKey("PageSize"))
                {
                    pageSize = Convert.ToInt32(otherconditions["PageSize"]);
                }
                headTable = new NewDTOPersister().SearchTablePage(currentPage, pageSize, new SaleOrderDTO(), new OqlCommand(headFields, headWhereOql + headOrderFields, false, false) { Distinct = true });
            }
            else
            {
                headTable = new NewDTOPersister().SearchTable(new SaleOrderDTO(), new OqlCommand(headFields, headWhereOql + headOrderFields, false, false));
            }

            // Callers read index 0 as the head table and index 1 as the line table.
            return new UFTable[] { headTable, bodyTable };
        }

        /// <summary>
        /// 根据关系表查单 
        /// </summary>
        /// <param name="sourceVoucherId"></param>
        /// <param name="voucherTypeDTO"></param>
        /// <param name="fields"></param>
        /// <param name="whereOql"></param>
        /// <param name="type">0-下达  1-可下达</param>
        /// <returns></returns>
        public UFTable FindByRelation(object sourceVoucherId, VoucherTypeDTO voucherTypeDTO, string fields, string whereOql, int type)
        {
            // The extra argument of the six-parameter overload receives string.Empty; all other
            // arguments pass through unchanged.
            return FindByRelation(sourceVoucherId, voucherTypeDTO, fields, whereOql, string.Empty, type);
        }
        #endregion
    }
}
