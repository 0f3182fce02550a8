/*
 * Runs the checks that gate modifying, saving and unauditing a manufacture order, and throws a
 * BusinessException at the first rule it finds broken; returning normally means the order passed.
 * CheckModify runs CheckSave first. It then rejects read-only orders and any voucher state other
 * than "01", and builds ID-keyed lookups of the old quantities from the order snapshot held in the
 * "__old_dto__" dynamic field. Next it walks each product row, then that row's material rows, then
 * its process rows. Whenever a quantity has changed, it checks the new quantity against the totals
 * already reported, inspected, stocked, packed, requisitioned or dispatched downstream.
 * CheckUnaudit chains the execution check, the period check and the quality-inspection check, in
 * that order.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.BAP.Base;
using Ufida.T.BAP.BusinessApplication.BusinessVoucher;
using Ufida.T.DI.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.DBLayer;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.MP.BE;
using Ufida.T.MP.DTO;
using Ufida.T.MP.Interface;
using Ufida.T.QM.Interface;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.DTO;
using Ufida.T.SM.DTO;
using Ufida.T.UA.MP;
using Ufida.T.UA.MP.ManufactureOrder.UpdateBack;
using Ufida.T.PU.Interface;

#endregion

namespace Ufida.T.MP.BP
{
    public partial class ManufactureOrderBP : BusinessVoucherBpBase<ManufactureOrder, ManufactureOrderDTO>
    {
        #region Modify

        /// <summary>
        /// Collects the positions of rows that have no live material row and reports all of them in
        /// one exception instead of stopping at the first. Example: with rows A (has materials), B
        /// (deleted) and C (no materials), C counts as position 2 because deleted rows are skipped
        /// without advancing the counter, so the exception carries "2". With several bad rows the
        /// text is comma-joined, such as "1,3".
        /// </summary>
        private void CheckMastHasMaterial(ManufactureOrderDTO dto, string message = "")
        {
            List<int> wrongVoucherRow = new List<int>();
            // Positions are 1-based and advance only for non-deleted rows.
            int rowNo = 1;
            foreach (var detail in dto.ManufactureOrderDetails)
            {
                if (detail.Status != DTOStatus.Deleted)
                {
                    // A row whose material rows are all marked Deleted counts the same as a row
                    // with no material rows.
                    if (detail.ManufactureOrderMaterialDetails.Where(p => p.Status != DTOStatus.Deleted).Count() == 0)
                    {
                        wrongVoucherRow.Add(rowNo);
                    }
                    rowNo++;
                }
            }
            if (wrongVoucherRow.Count != 0)
            {
                string wrongRow = string.Join(",", wrongVoucherRow.ToArray());
                // The flag is read as a dynamic field and parsed from its string form. A boolean
                // true converts to "True", which TryParse accepts. A null value or any text that
                // does not parse as a boolean leaves the flag false.
                object isFromGZQObj = dto.GetFieldValue("IsFromGZQ");
                bool isFromGZQ = false;
                if (isFromGZQObj != null)
                {
                    bool.TryParse(Convert.ToString(isFromGZQObj), out isFromGZQ);
                }
                // The error code is chosen in three steps: the default code, then a different code
                // when IsFromGZQ is true, and finally any non-empty message, which replaces both.
                string errorCode = "MP_ManufactureOrder_00003";
                if (isFromGZQ)
                {
                    errorCode = "MP_ManufactureOrder_00031";
                }

                if (!string.IsNullOrEmpty(message))
                {
                    errorCode = message;
                }

                throw new BusinessException(errorCode, wrongRow);
            }
        }

        /// <summary>
        /// Asks the quality process inspection service whether this order's code is used. Any
        /// non-empty result blocks the operation. The exception text is taken from the result entry
        /// keyed by the order's code, so the service is expected to key its answer by the code
        /// passed in.
        /// </summary>
        private void CheckQualityInspectVoucherRelated(ManufactureOrderDTO dto)
        {
            var qurilityManager = ServiceFactory.getService<IQualityProcessInspect>();

            Dictionary<string, string> resultDict = qurilityManager.ManufacturerOrderIsUsedByQMT24(new List<string> { dto.Code });
            if (resultDict != null && resultDict.Count > 0)
            {
                throw new BusinessException("MP_QualityInspectVoucherRelated", resultDict[dto.Code]);
            }
        }

        /// <summary>
        /// Picks the dispatching state in order of priority. When dispatching has started, it
        /// returns the material-control option value as is. Otherwise it returns "99" if the option
        /// allowing empty material is on. If neither applies, it returns an empty string.
        /// </summary>
        private string GetEnableDispatchingState(ManufactureOrderDTO dto)
        {
            if (dto.IsStartDispatching)
            {
                return SCMOption.GetAccValue("MP", "ManufactureOrderMaterialControlForSmartWork");
            }
            else if (SCMOption.GetBoolAccValue("MP", "IsAllowMaterialEmpty"))
            {
                return "99";
            }
            return String.Empty;
        }
        #endregion

        #region UnAudit
        /// <summary>
        /// The checks run in a fixed order, so an order that is already executing reports that
        /// first, before any period or quality error.
        /// </summary>
        private void CheckUnaudit(ManufactureOrderDTO dto)
        {
            // A non-blank result means the order is being executed. That text is placed in front
            // of a fixed suffix in the exception message.
            string isExecute = IsExecuting(dto);
            if (!string.IsNullOrWhiteSpace(isExecute))
            {
                throw new BusinessException("MP_IsExecuted", isExecute + "，不能弃审！");
            }
            CheckForPeriodValidate(dto);
            //质量处理判断
            CheckQualityInspectVoucherRelated(dto);
        }
        #endregion

        #region Save

        /// <summary>
        /// CheckSave runs before any modify-specific rule, so general save errors take precedence.
        /// Each rule below throws on its first failure.
        /// </summary>
        private void CheckModify(ManufactureOrderDTO dto)
        {
            CheckSave(dto);

            if (dto.IsReadOnly)
            {
                throw new BusinessException("MP_ManufactureOrder_Voucher_IsReadOnly");
            }
            // When an audit process is in use, the material check runs here with its own error
            // code instead of its default one.
            if (HasAuditProcess) 
            {
                CheckHasMaterial(dto, "MP_ManufactureOrder_00022");
            }

            #region 单据状态
            // Only orders whose voucher state code is exactly "01" may be modified.
            if (dto.VoucherState.Code != "01")
            {
                throw new BusinessException("MP_ManufactureOrder_00011");
            }

            #endregion

            // The snapshot is iterated directly below, so it must be set before this check runs.
            // Without it, building the lookups fails with a null reference.
            ManufactureOrderDTO orginalManufactureOrder = dto.GetDynamicFieldValue("__old_dto__") as ManufactureOrderDTO;
            // Each map is keyed by row ID text, compared case-insensitively, and holds a
            // two-element array of old quantities. For product and material rows the array is
            // [Quantity, Quantity2]. For process rows it is [Quantity, ProcessSubUnitQuantity].
            // Dictionary.Add throws if the snapshot repeats an ID.
            Dictionary<string, decimal?[]> detailOldQuantity = new Dictionary<string, decimal?[]>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, decimal?[]> detailMateralOldQuantity = new Dictionary<string, decimal?[]>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, decimal?[]> detailProcessOldQuantity = new Dictionary<string, decimal?[]>(StringComparer.OrdinalIgnoreCase);
            foreach (ManufactureOrderDetailDTO detail in orginalManufactureOrder.ManufactureOrderDetails)
            {
                detailOldQuantity.Add(detail.ID.ToString(), new decimal?[] { detail.Quantity, detail.Quantity2 });
                foreach (ManufactureOrderMaterialDetailDTO materialDetail in detail.ManufactureOrderMaterialDetails)
                {
                    detailMateralOldQuantity.Add(materialDetail.ID.ToString(), new decimal?[] { materialDetail.Quantity, materialDetail.Quantity2 });
                }
                foreach (ManufactureOrderProcessDetailDTO processDetail in detail.ManufactureOrderProcessDetails)
                {
                    detailProcessOldQuantity.Add(processDetail.ID.ToString(), new decimal?[] { processDetail.Quantity, processDetail.ProcessSubUnitQuantity });
                }
            }
            // A single variable is reused for the product, material and process lookups, and it is
            // reassigned before each use.
            decimal?[] oldQuantitys = null;
            // This option only controls the second-unit checks on rows whose unit is a represent
            // unit. Other multi-unit rows always check Quantity2.
            bool IsCheckQuantity2 = SCMOption.GetBoolAccValue("MP", "IsManufactureOrderCheckQuantity2");
            foreach (ManufactureOrderDetailDTO voucherDetail in dto.ManufactureOrderDetails)
            {
                // The product row number feeds the exception messages for material rows raised
                // further down in this loop.
                int rowNo = GetRowNo(voucherDetail);
                // A deleted product row is blocked once any stock-in or pack-box activity exists.
                // Deleted rows still continue to the material and process checks below.
                if (voucherDetail.Status == DTOStatus.Deleted)
                {
                    if (voucherDetail.TotalStockCount > 0)
                    {
                        throw new BusinessException("MP_ManufactureOrder_00025");
                    }
                    if (voucherDetail.TotalPackBoxQuantity > 0)
                    {
                        throw new BusinessException("MP_ManufactureOrder_000251");
                    }
                }

                else if (voucherDetail.Status == DTOStatus.Modified)
                {
                    // A missing old entry counts as a quantity change, so every downstream check
                    // below runs for that row.
                    oldQuantitys = GetOldDetailQuantity(voucherDetail.ID.ToString(), detailOldQuantity);
                    if (oldQuantitys == null || oldQuantitys[0] != voucherDetail.Quantity || oldQuantitys[1] != voucherDetail.Quantity2)
                    {
                        // totalValue works as a flag for downstream activity. It takes the first
                        // positive material stock count, or else 1 if any process row has a
                        // positive report, transfer, dispatching, out or in count. Example:
                        // materials with stock counts 0 and 3 give 3, and the process rows are not
                        // examined.
                        int totalValue = 0;
                        if (voucherDetail.ManufactureOrderMaterialDetails.Count > 0)
                        {
                            foreach (var materialDetail in voucherDetail.ManufactureOrderMaterialDetails)
                            {
                                if (materialDetail.TotalStockCount > 0)
                                {
                                    totalValue = materialDetail.TotalStockCount;
                                    break;
                                }
                            }
                        }
                        if (totalValue <= 0 && voucherDetail.ManufactureOrderProcessDetails.Count > 0)
                        {
                            foreach (var processDetail in voucherDetail.ManufactureOrderProcessDetails)
                            {
                                if ((processDetail.TotalReportCount != null && processDetail.TotalReportCount > 0) ||
                                   (processDetail.TotalTranferCount != null && processDetail.TotalTranferCount > 0) ||
                                   (processDetail.TotalDispatchingCount != null && processDetail.TotalDispatchingCount > 0) ||
                                   (processDetail.TotalOutQuantity != null && processDetail.TotalOutQuantity > 0) ||
                                   (processDetail.TotalInQuantity != null && processDetail.TotalInQuantity > 0))
                                {
                                    totalValue = 1;
                                    break;
                                }
                            }
                        }

                        //数量变更
                        decimal? checkQuantityFirstUnit = voucherDetail.Quantity;//计划单检查数量应该按照计划单的计量单位来
                        if (!Convert.ToString(voucherDetail.Idunit).Equals(Convert.ToString(voucherDetail.Inventory.Idunit)))
                        {
                            checkQuantityFirstUnit = voucherDetail.Quantity2;
                        }
                        // Null values count as zero. Example: a quantity of 10 against a total
                        // reported quantity of 12 throws 00043, while 12 against 12 passes.
                        if (checkQuantityFirstUnit.GetValueOrDefault() < voucherDetail.TotalReportQuantity.GetValueOrDefault())
                        {
                            throw new BusinessException("MP_ManufactureOrder_00043");
                        }
                        decimal ganttTotalDispatchMatQty = 0;
                        decimal ganttTotalOutQty = 0;
                        if (voucherDetail.ManufactureOrderProcessDetails.Count > 0)
                        {
                            // These take the maximum over the process rows, not the sum, so the
                            // largest single-process dispatched or out quantity sets the lower
                            // bound. Example: process rows that have dispatched 4 and 7 require a
                            // quantity of at least 7.
                            ganttTotalDispatchMatQty = voucherDetail.ManufactureOrderProcessDetails.Max(detail => detail.TotalDispatchingQuantity ?? 0m);
                            ganttTotalOutQty = voucherDetail.ManufactureOrderProcessDetails.Max(detail => detail.TotalOutQuantity ?? 0m);
                        }
                        if (checkQuantityFirstUnit.GetValueOrDefault() < ganttTotalDispatchMatQty)
                        {
                            throw new BusinessException("MP_ManufactureOrder_00049");
                        }
                        if (checkQuantityFirstUnit.GetValueOrDefault() < ganttTotalOutQty)
                        {
                            throw new BusinessException("MP_ManufactureOrder_00050");
                        }
                        #region 检验数量检查
                        // The inspection checks apply only when the row has been inspected or has
                        // other downstream activity.
                        if (voucherDetail.TotalInspectionCount > 0 || totalValue > 0)
                        {
                            // A single-unit inventory compares only Quantity. Other inventories
                            // also compare Quantity2. A null on either side skips that comparison.
                            if (MPUaUtil.GetInventoryUnitType(voucherDetail.Inventory) == "Single")
                            {
                                if (voucherDetail.Quantity < voucherDetail.TotalInspectionQuantity &&
                                    voucherDetail.Quantity != null &&
                                    voucherDetail.TotalInspectionQuantity != null)
                                {
                                    throw new BusinessException("MP_ManufactureOrder_00045");
                                }
                            }
                            else
                            {
                                if (voucherDetail.Quantity < voucherDetail.TotalInspectionQuantity &&
                               voucherDetail.Quantity != null &&
                               voucherDetail.TotalInspectionQuantity != null)
                                {
                                    throw new BusinessException("MP_ManufactureOrder_00045");
                                }
                                if (voucherDetail.Quantity2 < voucherDetail.TotalInspectionQuantity2 &&
                                voucherDetail.Quantity2 != null &&
                                voucherDetail.TotalInspectionQuantity2 != null)
                                {
                                    throw new BusinessException("MP_ManufactureOrder_00045");
                                }
                            }
                            // After the quantities pass, the row is rejected with 00016 if the
                            // helper reports property changes beyond quantity. This prevents a row
                            // with downstream activity from slipping other edits through alongside
                            // a quantity change.
                            if (HaveModifyPropertyBeyondQuantityForManufactureOrderDetail(voucherDetail))
                            {
                                throw new BusinessException("MP_ManufactureOrder_00016");
                            }
                        }
                        #endregion

                        // The unit type here comes from the row's own unit, while each branch
                        // below first tests the inventory's unit type.
                        var detailUnitType = AAInforHelper.GetInventoryUnitType(voucherDetail.Unit);
                        // The stock-in and pack-box limits apply only when stock, pack-box or
                        // other downstream activity exists.
                        if ((voucherDetail.TotalStockCount > 0 ||
                            voucherDetail.TotalPackBoxQuantity > 0 || totalValue > 0))
                        {
                            #region 组装数量检查
                            if (MPUaUtil.GetInventoryUnitType(voucherDetail.Inventory) == "Single")
                            {
                                if (voucherDetail.Quantity < voucherDetail.TotalStockInQuantity)
                                {
                                    throw new BusinessException("MP_ManufactureOrder_00026");
                                }
                            }
                            else if (detailUnitType.Equals(UnitType.RepresentUnit))
                            {
                                if (voucherDetail.Quantity < voucherDetail.TotalStockInQuantity)
                                {
                                    throw new BusinessException("MP_ManufactureOrder_00026");
                                }
                                // For a represent unit, Quantity2 is checked only when the option
                                // is on. In the multi-unit branch below it is always checked.
                                if (IsCheckQuantity2 && voucherDetail.Quantity2 < voucherDetail.TotalStockInQuantity2)
                                {
                                    throw new BusinessException("MP_ManufactureOrder_00026");
                                }
                            }
                            else
                            {
                                if (voucherDetail.Quantity < voucherDetail.TotalStockInQuantity)
                                {
                                    throw new BusinessException("MP_ManufactureOrder_00026");
                                }
                                if (voucherDetail.Quantity2 < voucherDetail.TotalStockInQuantity2)
                                {
                                    throw new BusinessException("MP_ManufactureOrder_00026");
                                }
                            }
                            #endregion

                            #region 装箱数量检查
                            if (MPUaUtil.GetInventoryUnitType(voucherDetail.Inventory) == "Single")
                            {
                                if (voucherDetail.Quantity < voucherDetail.TotalPackBoxQuantity)
                                {
                                    throw new BusinessException("MP_ManufactureOrder_000261");
                                }
                            }
                            else if (detailUnitType.Equals(UnitType.RepresentUnit))
                            {
                                if (voucherDetail.Quantity < voucherDetail.TotalPackBoxQuantity)
                                {
                                    throw new BusinessException("MP_ManufactureOrder_000261");
                                }
                                if (IsCheckQuantity2 && voucherDetail.Quantity2 < voucherDetail.TotalPackBoxQuantity2)
                                {
                                    throw new BusinessException("MP_ManufactureOrder_000261");
                                }
                            }
                            else
                            {
                                if (voucherDetail.Quantity < voucherDetail.TotalPackBoxQuantity)
                                {
                                    throw new BusinessException("MP_ManufactureOrder_000261");
                                }
                                if (voucherDetail.Quantity2 < voucherDetail.TotalPackBoxQuantity2)
                                {
                                    throw new BusinessException("MP_ManufactureOrder_000261");
                                }
                            }
                            #endregion

                            // The finish state is updated only after every stock-in and pack-box
                            // limit has passed, and before the check for property changes.
                            UpdateBackForProductReceiveVoucher.UpdateDetailFinishState(voucherDetail);
                            if (HaveModifyPropertyBeyondQuantityForManufactureOrderDetail(voucherDetail))
                            {
                                throw new BusinessException("MP_ManufactureOrder_00016");
                            }
                        }
                    }
                }
                else
                {
                    // Rows in any other status, such as newly added rows, skip the material and
                    // process checks entirely.
                    continue;
                }
                // Material rows are checked under both deleted and modified product rows,
                // including modified rows whose quantities did not change.
                foreach (ManufactureOrderMaterialDetailDTO materialDetail in voucherDetail.ManufactureOrderMaterialDetails)
                {
                    if (materialDetail.Status != DTOStatus.Unchanged)
                    {
                        int detialRowNo = GetRowNo(materialDetail);
                        // Deleting a material row is blocked once it has stock activity. Unchanged
                        // rows are skipped by the outer test.
                        if (materialDetail.Status == DTOStatus.Deleted)
                        {
                            if (materialDetail.TotalStockCount > 0)
                            {
                                throw new BusinessException("MP_ManufactureOrder_00014");
                            }
                        }
                        else if (materialDetail.Status == DTOStatus.Modified)
                        {
                            oldQuantitys = GetOldMaterilDetailQuantity(materialDetail.ID.ToString(), detailMateralOldQuantity);
                            // A material row whose two quantities both match the snapshot is
                            // skipped, so edits that leave the quantities unchanged are not
                            // limited here.
                            if (oldQuantitys != null && oldQuantitys[0] == materialDetail.Quantity && oldQuantitys[1] == materialDetail.Quantity2)
                            {
                                continue;
                            }
                            // A null total passes this test, because null != 0, and is excluded by
                            // the inner null check. Only a real, non-zero requisitioned total
                            // restricts the row.
                            if (materialDetail.TotalRequisitionedQuantity != 0)
                            {
                                if (materialDetail.TotalRequisitionedQuantity != null)
                                {
                                    //数量变更
                                    if (materialDetail.Quantity < materialDetail.TotalRequisitionedQuantity)
                                    {
                                        // The product row number is the main argument. The
                                        // template variables follow a fixed order: product
                                        // inventory name, material row number, material inventory
                                        // name, new quantity, and the total already requisitioned.
                                        var ex = new BusinessException("MP_ManufactureOrder_00015_New", rowNo.ToString())
                                        {
                                            Variables = new List<string>()
                                        };
                                        ex.Variables.Add(voucherDetail.Inventory.Name);
                                        ex.Variables.Add(detialRowNo.ToString());
                                        ex.Variables.Add(materialDetail.Inventory.Name);
                                        ex.Variables.Add(SCMFormat.FormatQuantity(materialDetail.Quantity).ToString());
                                        ex.Variables.Add(SCMFormat.FormatQuantity(materialDetail.TotalRequisitionedQuantity).ToString());
                                        throw ex;
                                    }
                                    // The same limit is applied in the second unit, with its own
                                    // message code and the Quantity2 values.
                                    if (materialDetail.Quantity2 < materialDetail.TotalRequisitionedQuantity2)
                                    {
                                        var ex = new BusinessException("MP_ManufactureOrder_00015_New2", rowNo.ToString())
                                        {
                                            Variables = new List<string>()
                                        };
                                        ex.Variables.Add(voucherDetail.Inventory.Name);
                                        ex.Variables.Add(detialRowNo.ToString());
                                        ex.Variables.Add(materialDetail.Inventory.Name);
                                        ex.Variables.Add(SCMFormat.FormatQuantity(materialDetail.Quantity2).ToString());
                                        ex.Variables.Add(SCMFormat.FormatQuantity(materialDetail.TotalRequisitionedQuantity2).ToString());
                                        throw ex;
                                    }
 
                                    if (HaveModifyPropertyBeyondQuantity(materialDetail))
                                    {
                                        throw new BusinessException("MP_ManufactureOrder_00016");
                                    }
                                }
                            }
                            // The dispatched-material limit is checked separately from the
                            // requisition limit, so a row with both totals must satisfy both, and
                            // the property-change check may run twice.
                            if (materialDetail.TotalDispatchingMaterialQuantity != 0 && materialDetail.TotalDispatchingMaterialQuantity != null)
                            {
                                if (materialDetail.Quantity < materialDetail.TotalDispatchingMaterialQuantity)
                                {
                                    var ex = new BusinessException("MP_ManufactureOrder_00051_New", rowNo.ToString())
                                    {
                                        Variables = new List<string>()
                                    };
                                    ex.Variables.Add(voucherDetail.Inventory.Name);
                                    ex.Variables.Add(detialRowNo.ToString());
                                    ex.Variables.Add(materialDetail.Inventory.Name);
                                    ex.Variables.Add(SCMFormat.FormatQuantity(materialDetail.Quantity).ToString());
                                    ex.Variables.Add(SCMFormat.FormatQuantity(materialDetail.TotalDispatchingMaterialQuantity).ToString());
                                    throw ex;
                                }
                                if (materialDetail.Quantity2 < materialDetail.TotalDispatchingMaterialQuantity2)
                                {
                                    var ex = new BusinessException("MP_ManufactureOrder_00051_New2", rowNo.ToString())
                                    {
                                        Variables = new List<string>()
                                    };
                                    ex.Variables.Add(voucherDetail.Inventory.Name);
                                    ex.Variables.Add(detialRowNo.ToString());
                                    ex.Variables.Add(materialDetail.Inventory.Name);
                                    ex.Variables.Add(SCMFormat.FormatQuantity(materialDetail.Quantity2).ToString());
                                    ex.Variables.Add(SCMFormat.FormatQuantity(materialDetail.TotalDispatchingMaterialQuantity2).ToString());
                                    throw ex;
                                }
                                if (HaveModifyPropertyBeyondQuantity(materialDetail))
                                {
                                    throw new BusinessException("MP_ManufactureOrder_00016");
                                }
                            }
                        }
                    }
                }
                // Process rows are checked under the same parent rows as the material rows.
                foreach (var processDetail in voucherDetail.ManufactureOrderProcessDetails)
                {
                    if (processDetail.Status != DTOStatus.Unchanged)
                    {
                        if (processDetail.Status == DTOStatus.Deleted)
                        {
                            // A deleted process row is blocked once anything has been reported
                            // against it.
                            if (processDetail.TotalReportCount != null && processDetail.TotalReportCount > 0)
                            {
                                throw new BusinessException("MP_ManufactureOrderProcess_Delete");
                            }
                        }
                        else if (processDetail.Status == DTOStatus.Modified)
                        {
                            // Only the first element (Quantity) is compared. A change only in
                            // ProcessSubUnitQuantity still counts as unchanged, and the row is
                            // skipped.
                            oldQuantitys = GetOldMaterilDetailQuantity(processDetail.ID.ToString(), detailProcessOldQuantity);
                            if (oldQuantitys != null && oldQuantitys[0] == processDetail.Quantity)
                            {
                                continue;
                            }
                            // A process quantity is limited only once a non-zero reported quantity
                            // exists. Example: 5 reported blocks any new quantity below 5.
                            if (processDetail.TotalReportQuantity != null && processDetail.TotalReportQuantity != 0)
                            {
                                if (processDetail.Quantity < processDetail.TotalReportQuantity)
                                {
                                    throw new BusinessException("MP_ManufactureOrderProcess_QuantityChange");
                                }
                                if (HaveModifyPropertyBeyondQuantityForProcess(processDetail))
                                {
                                    throw new BusinessException("MP_ManufactureOrder_00016");
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region DTOAdapter
        #region Release

        /// <summary>
        /// Always throws and never returns. The product row number is the message argument, and the
        /// caller's list is passed through unchanged as the template variables.
        /// </summary>
        private void BuildNewBusinessException(string errorCode, ManufactureOrderDetailDTO productDetail, ManufactureOrderMaterialDetailDTO materialDetail, IList<string> param)
        {
            var rowNo = GetRowNo(productDetail);
            var detialRowNo = GetRowNo(materialDetail);
            var ex = new BusinessException(errorCode, rowNo.ToString())
            {
                Variables = param
            };
            throw ex;
        }
        #endregion
        #endregion

    }
}
