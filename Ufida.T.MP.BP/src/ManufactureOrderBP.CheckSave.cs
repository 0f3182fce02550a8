/*
 * Validates a manufacture order DTO and throws at the first rule it finds broken. Most failures
 * are a BusinessException; repeated processes raise a plain Exception. Header-level helper checks
 * run first. Then each non-deleted product detail row is walked, together with its material rows
 * and process rows. Some problems throw at once. Others are gathered into per-category lists of
 * row numbers, so a single failed save can name every row that shares one kind of problem. After
 * the loop the lists are tested in a fixed order, and the first non-empty one is raised with its
 * rows joined by commas. A price-control check and a batch-number check run last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.BAP.BusinessApplication.BusinessVoucher;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.VoucherDesign.Interface;
using Ufida.T.MP.BE;
using Ufida.T.MP.DTO;
using Ufida.T.MP.Interface;
using Ufida.T.OM.DTO;
using Ufida.T.OM.Interface;
using Ufida.T.PU.DTO;
using Ufida.T.PU.Interface;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.DTO;
using Ufida.T.SM.DTO;
using Ufida.T.SM.Interface;
using Ufida.T.ST.DTO;
using Ufida.T.ST.Interface;
using Ufida.T.QM.DTO;
using Ufida.T.QM.Interface;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.PBC.DTO;
using Ufida.T.PBC.Interface;

namespace Ufida.T.MP.BP
{
	/// <summary>
	/// 执行作业单的操作接口
	/// </summary>
	public partial class ManufactureOrderBP : BusinessVoucherBpBase<ManufactureOrder, ManufactureOrderDTO>
	{
        /// <summary>
        /// Returns normally only when every check passes; otherwise it throws and the caller gets
        /// no partial result. Material rows can be changed along the way (MainQuantity and Status),
        /// so the DTO may already be modified when a later check throws.
        /// </summary>
        private void CheckSave(ManufactureOrderDTO dto)
        {
            // These helper checks run before any row is examined. A failure here stops validation
            // before any row-level errors are collected.
            CheckisAllowDelete(dto);
            CheckAllowChangeInventory(dto);
            // One helper instance is created here and passed to every CheckQuantity call in the
            // material loop.
            FormatPrecisionHelper fpHelper = new FormatPrecisionHelper();
            CheckVoucherWithDetailMessage(dto);
            CheckVoucher(dto);
            ValidateHelper.CheckVoucherDate(dto);
            // Each list below collects display row numbers for one kind of problem and becomes one
            // message after the loop. This list is first replaced by the result of
            // CheckForDeleteRow and then reused for consumption-quota failures.
            List<int> errorRowQty2 = new List<int>();
            //存放量换算值错误的行
            List<int> errorRowRate = new List<int>();
            List<int> errorRowLineLoss = new List<int>();
            List<int> errorRowLoss = new List<int>();
            List<int> errorRowInvalid = new List<int>();
            List<int> errorRowValueType = new List<int>();
            List<int> errorRowCircle = new List<int>();
            List<int> errorRowWarehouse = new List<int>();
            List<int> errorRowIsSerialNumber = new List<int>();
            List<int> errorInspectRowNumber = new List<int>();
            // Unlike the other lists, this one holds ready-made message text for repeated
            // processes, which is later joined with "<br />".
            List<string> errorRepeatLine = new List<string>();
            List<int> errorRowMachine = new List<int>();
            List<int> errorRowBatch = new List<int>();

            // Fails when the detail collection is null or when every row in it is marked Deleted.
            // For example, an order whose two rows are both Deleted is rejected here.
            if (dto.ManufactureOrderDetails == null || !dto.ManufactureOrderDetails.Any(c => c.Status != DTOStatus.Deleted))
            {
                throw new BusinessException("MP_ManufactureOrder_NoDetails");
            }
            // Material presence is enforced only when HasAuditProcess is false.
            if (!HasAuditProcess)
            {
                CheckHasMaterial(dto, "MP_ManufactureOrder_00001");
            }
            if (errorRowQty2.Count > 1)
            {
                errorRowQty2.Clear();
            }
            // Rows returned by CheckForDeleteRow are joined, for example into "1,3", and reported
            // with code 00034. This happens before any per-row check, so this error takes
            // precedence over all row-level errors.
            errorRowQty2 = CheckForDeleteRow(dto);
            if (errorRowQty2 != null && errorRowQty2.Count > 0)
            {
                string lineNo = string.Join(",", errorRowQty2.ToArray());
                throw new BusinessException("MP_ManufactureOrder_00034", lineNo);
            }
            if (errorRowQty2.Count > 1)
            {
                errorRowQty2.Clear();
            }

            //检查所有明细行是否存在与单行约束的工序相重复的工序
            foreach (var detail in dto.ManufactureOrderDetails)
            {
                // A deleted product row is skipped entirely, including its material and process
                // rows.
                if (detail.Status == DTOStatus.Deleted)
                {
                    continue;
                }
                // rowNo from GetRowNo is used in several messages and for the batch and
                // process-unit lists. Other messages use Code + 1 instead.
                var rowNo = GetRowNo(detail);
                // Field-level checks on the product row run only for rows that are not Unchanged.
                // Unchanged rows still go through the material and process loops below.
                if (detail.Status != DTOStatus.Unchanged)
                {
                    // Code is parsed as an integer and shifted by one for display, so Code "0" is
                    // shown as row 1. A Code that is not numeric makes int.Parse throw a
                    // FormatException.
                    var rowNoToBeDisplayed = int.Parse(detail.Code) + 1;
                    //1.检查产成品行之间是否重复
                    if (detail.Idinventory != null && detail.IdParentInventory != null && detail.Idinventory.ToString() == detail.IdParentInventory.ToString())
                    {
                        var exc = new BusinessException("MP_ManufactureOrder_00060_New", rowNo.ToString());
                        exc.Variables = new List<string>();
                        exc.Variables.Add(detail.Inventory.Name);
                        throw exc;
                    }

                    // DateTime.MinValue marks an unset date, so a blank planned start date skips
                    // this comparison.
                    if (dto.VoucherDate > detail.PreStartDate && detail.PreStartDate != DateTime.MinValue)
                    {
                        throw new BusinessException("MP_ManufactureOrder_00008");
                    }
                    // Also rejects a voucher date after the planned finish date, and a planned
                    // start after the planned finish; unset dates are ignored. For example, a
                    // voucher date on the 10th with a finish date on the 8th throws 00044.
                    if ((dto.VoucherDate > detail.PreStartDate && detail.PreStartDate != DateTime.MinValue) ||
                        (dto.VoucherDate > detail.PreFinishDate && detail.PreFinishDate != DateTime.MinValue) ||
                        (detail.PreStartDate > detail.PreFinishDate && detail.PreFinishDate != DateTime.MinValue && detail.PreStartDate != DateTime.MinValue))
                    {
                        throw new BusinessException("MP_ConsignManufactureOrder_00044");
                    }
                    //检查生产数量默认（检验生产数量为0的情况）
                    if (detail.Unit2 == null)
                    {
                        // Without a second unit, the main quantity must be positive. A quantity of
                        // 0 or less throws 00043 with the display row.
                        if (detail.Quantity <= 0)
                        {
                            throw new BusinessException("MP_ConsignManufactureOrder_00043", rowNoToBeDisplayed.ToString());
                        }
                    }
                    else
                    {
                        //如果主计量单位：，则检验主计量单位的值;如果 辅计量单位，则检验辅计量单位的值
                        if (detail.Unit.IsMainUnit)
                        {
                            // When Unit is the main unit, Quantity is checked. When Unit2 is the
                            // main unit instead, Quantity2 must be present and positive.
                            if (detail.Quantity <= 0)
                            {
                                throw new BusinessException("MP_ConsignManufactureOrder_00043", rowNoToBeDisplayed.ToString());
                            }
                        }
                        else if (detail.Unit2.IsMainUnit && (detail.Quantity2 == null || (detail.Quantity2 != null && detail.Quantity2 <= 0)))
                        {
                            throw new BusinessException("MP_ConsignManufactureOrder_00043", rowNoToBeDisplayed.ToString());
                        }
                        // A negative exchange rate is rejected. Null and zero pass this check.
                        if (detail.UnitExchangeRate != null && detail.UnitExchangeRate < 0)
                        {
                            throw new BusinessException("MP_ManufactureOrder_00023", rowNoToBeDisplayed.ToString());
                        }
                        // When a second unit exists, Quantity2 must be present. Zero passes here;
                        // a negative value is rejected.
                        if (detail.Quantity2 == null || detail.Quantity2 < 0)
                        {
                            throw new BusinessException("MP_ManufactureOrder_00024", string.Format("行{0} {1}", rowNo, detail.Inventory.Name));
                        }
                    }

                    // Checks that the product's inventory agrees with its chosen main and second
                    // units.
                    SCMValidate.ValidateInventoryUnitError(detail.Inventory, detail.Unit, detail.Unit2);

                    // Repeated processes are checked only when the AA account option
                    // IsValidateProcessRepeat is on. Two process rows count as repeats when both
                    // the process ID and the processing type ID match.
                    if (SCMOption.GetBoolAccValue("AA", "IsValidateProcessRepeat"))
                    {
                        string headTip = string.Empty;
                        string propertyName = "Process.ID,ProcessingType.ID";
                        string propertyAlias = "Process.Name,ProcessingType.Name";
                        var validateResult = SCMValidate.ValidateRepeatItems(detail.ManufactureOrderProcessDetails.ToList<EAP.Domains.DTO>(), propertyName, propertyAlias, ',');

                        // Each result entry supplies the readable alias text as element 0 and row
                        // information as element 1; both go into the message.
                        if (validateResult.Count > 0)
                        {
                            IList<string> tipList = new List<string>();
                            foreach (var key in validateResult.Keys)
                            {
                                var subTab = validateResult[key];
                                tipList.Add(string.Format("[{0}] 在行 {1} 存在重复的记录!", subTab[0], subTab[1]));
                            }
                            // One message block is built per product row, headed with that row's
                            // Code + 1, with each repeated process on its own line.
                            headTip += string.Format("产成品明细行{0}的工序<br />{1}", int.Parse(detail.Code) + 1, string.Join("<br />", tipList));
                            errorRepeatLine.Add(headTip);
                        }
                    }
                    //拆分情况下：遵循按批次指定
                    if (dto.BusiType.Code == "PT01" && SCMOption.QT() && !string.IsNullOrEmpty(detail.Batch))
                    {
                        // The count covers every detail row with the same batch, including the
                        // current row. A count above one therefore means the batch repeats, and
                        // every changed row that carries it adds its own rowNo.
                        if (dto.ManufactureOrderDetails.Where(c => c.Batch == detail.Batch).Count() > 1)
                        {
                            errorRowBatch.Add(rowNo);
                        }
                    }
                }
                // This is checked after each product row. Repeated processes are therefore raised
                // as soon as one product row has them, before later rows and before any collected
                // error lists are reported.
                if (errorRepeatLine.Count > 0)
                {
                    throw new Exception(string.Join("<br />", errorRepeatLine));
                }

                //检查所有物料行
                foreach (var material in detail.ManufactureOrderMaterialDetails)
                {                    
                    // Deleted material rows are skipped and are never filled in or validated.
                    if (material.Status == DTOStatus.Deleted)
                    {
                        continue;
                    }
                    //替代品是自动生成的行，不维护领用数量，不能修改
                    if (material.MainQuantity == null && material.Quantity != null && this.IsSubstitute(material) == false)
                    {
                        // Fills a missing MainQuantity from Quantity plus SubstituteQuantity. For
                        // example, Quantity 8 and SubstituteQuantity 2 give 10. An Unchanged row
                        // is then marked Updated so that the checks below run for it.
                        material.MainQuantity = material.Quantity.ToDecimal() + material.SubstituteQuantity.ToDecimal();
                        if (material.Status == DTOStatus.Unchanged)
                            material.Status = DTOStatus.Updated;
                    }
                    if (material.Status != DTOStatus.Unchanged)
                    {

                        var matrialRowNo = GetRowNo(material);

                        // Substitute rows must leave the parent-scale, child-scale and needed
                        // quantities empty. Any other material row must have all three present and
                        // greater than zero.
                        if (this.IsSubstitute(material))
                        {
                            if (material.ParentScaleQuantity != null)
                                throw new BusinessException("MP_ConsignManufactureOrder_00025_2");
                            if (material.SonScaleQuantity != null)
                                throw new BusinessException("MP_ConsignManufactureOrder_00026_2");
                            if (material.SonNeededQuantity != null)
                                throw new BusinessException("MP_ConsignManufactureOrder_00029_2");
                        }
                        else
                        {
                            // A null nullable value makes the <= comparison false, so the explicit
                            // null test is what rejects a missing value.
                            if (material.ParentScaleQuantity <= 0 || material.ParentScaleQuantity == null)
                                throw new BusinessException("MP_ConsignManufactureOrder_00025");
                            if (material.SonScaleQuantity <= 0 || material.SonScaleQuantity == null)
                                throw new BusinessException("MP_ConsignManufactureOrder_00026");
                            if (material.SonNeededQuantity <= 0 || material.SonNeededQuantity == null)
                                throw new BusinessException("MP_ConsignManufactureOrder_00029");
                        }

                        // Loss quantity may be null or zero, but not negative.
                        if (material.SonLossQuantity != null && material.SonLossQuantity < 0)
                            throw new BusinessException("MP_ConsignManufactureOrder_00030");

                        // Main materials and other materials have different quantity rules, and
                        // both failures report the same code 00028_New.
                        if (IsMain(material))
                        {
                            // For a main material, only a sign mismatch is rejected, with nulls
                            // counted as 0. For example, Quantity 5 and MainQuantity -2 give -10
                            // and throw. A zero in either value passes.
                            if ((material.Quantity.GetValueOrDefault() * material.MainQuantity.GetValueOrDefault()) < 0)
                            {
                                BusinessException exc = new BusinessException("MP_ConsignManufactureOrder_00028_New", rowNo.ToString());
                                exc.Variables = new List<string>();
                                exc.Variables.Add(detail.Inventory.Name);
                                exc.Variables.Add(matrialRowNo.ToString());
                                exc.Variables.Add(material.Inventory.Name);
                                throw exc;
                            }
                        }
                        else
                        {
                            // For any other material, Quantity must be present and positive.
                            if (material.Quantity <= 0 || material.Quantity == null)
                            {
                                BusinessException exc = new BusinessException("MP_ConsignManufactureOrder_00028_New", rowNo.ToString());
                                exc.Variables = new List<string>();
                                exc.Variables.Add(detail.Inventory.Name);
                                exc.Variables.Add(matrialRowNo.ToString());
                                exc.Variables.Add(material.Inventory.Name);
                                throw exc;

                            }
                        }
                        ValidateHelper.ValidateInventoryUnitErrorForMaterial(material.Inventory, material.Unit, material.Unit2);

                        #region 检查BOM 
                        // BOM failures are recorded against the product row (Code + 1), not the
                        // material row. Contains keeps each product row in the list once, even
                        // when several of its materials fail.
                        if (!CheckMaterialBom(detail, material))
                        {
                            var row = int.Parse(detail.Code) + 1;
                            if (!errorRowLineLoss.Contains(row))
                            {
                                errorRowLineLoss.Add(row);
                            }
                        }
                        #endregion

                        #region 检查消耗定额
                        //检查消耗定额
                        if (!CheckQuantity(dto, detail, material, fpHelper))
                        {
                            var row = int.Parse(detail.Code) + 1;
                            if (!errorRowQty2.Contains(row))
                            {
                                errorRowQty2.Add(row);
                            }
                        }
                        #endregion

                        #region 检查投料单主辅计量单位,物料自由项,存货档案,仓库

                        bool isExistUnitExchangeRate = false,
                            isExistItem = false,
                            isExistWh = false,
                            isExistFreeItem = false;
                        // When the out flag comes back true, the product row is recorded as having
                        // a unit-exchange-rate problem.
                        CheckMaterialUnitExchangeRate(material, out isExistUnitExchangeRate);
                        if (isExistUnitExchangeRate)
                        {
                            var row = int.Parse(detail.Code) + 1;
                            if (!errorRowRate.Contains(row))
                            {
                                errorRowRate.Add(row);
                            }
                        }
                        // One call yields two flags: a warehouse flag that feeds errorRowWarehouse
                        // and an item flag that feeds errorRowInvalid.
                        CheckMaterialWarehouse(material, out isExistWh, out isExistItem);
                        if (isExistWh)
                        {
                            var row = int.Parse(detail.Code) + 1;
                            if (!errorRowWarehouse.Contains(row))
                            {
                                errorRowWarehouse.Add(row);
                            }
                        }
                        if (isExistItem)
                        {
                            var row = int.Parse(detail.Code) + 1;
                            if (!errorRowInvalid.Contains(row))
                            {
                                errorRowInvalid.Add(row);
                            }
                        }
                        // A true free-item flag records the product row in errorRowLoss.
                        CheckMaterialFreeitem(material, out isExistFreeItem);
                        if (isExistFreeItem)
                        {
                            var row = int.Parse(detail.Code) + 1;
                            if (!errorRowLoss.Contains(row))
                            {
                                errorRowLoss.Add(row);
                            }
                        }
                        #endregion

                        #region 逆向物料行检查
                        var isInverted = false;
                        // The same helper is called twice with different property names. Here
                        // "IsInvertedMaterial" feeds errorRowValueType.
                        CheckMaterialInventoryValueType(material, out isInverted, "IsInvertedMaterial");
                        if (isInverted)
                        {
                            var row = int.Parse(detail.Code) + 1;
                            if (!errorRowValueType.Contains(row))
                            {
                                errorRowValueType.Add(row);
                            }
                        }
                        #endregion
                        #region 循环替代物料行检查
                        // The flag is reset before reuse so that the first call's result cannot
                        // leak into the circular-substitute check.
                        isInverted = false;
                        CheckMaterialInventoryValueType(material, out isInverted, "IsAllowCircle");
                        if (isInverted)
                        {
                            var row = int.Parse(detail.Code) + 1;
                            if (!errorRowCircle.Contains(row))
                            {
                                errorRowCircle.Add(row);
                            }
                        }
                        #endregion

                        #region 序列号物料行检查
                        // Unlike the out-flag helpers above, this check reports a problem by
                        // returning false.
                        if (!CheckMaterialInventoryIsSerialNumber(material))
                        {
                            var row = int.Parse(detail.Code) + 1;
                            if (!errorRowIsSerialNumber.Contains(row))
                            {
                                errorRowIsSerialNumber.Add(row);
                            }
                        }
                        #endregion                      

                    }
                }

                //检查所有工序行
                if (detail.ManufactureOrderProcessDetails != null)
                {
                    // Process rows are checked only when the collection is present. Several of
                    // these checks throw immediately with the product name and the process row.
                    foreach (var process in detail.ManufactureOrderProcessDetails)
                    {
                        if (process.Status == DTOStatus.Deleted)
                        {
                            continue;
                        }
                        var processRowNo = GetRowNo(process);
                        // When a process uses a sub unit, its exchange rate must be positive, with
                        // null counted as 0. The product rowNo is added only once, however many of
                        // its processes fail.
                        if (process.IsUseProcessSubUnit)
                        {
                            if (process.ProcessSubUnitExchangeRate.GetValueOrDefault() <= 0 && !errorInspectRowNumber.Contains(rowNo)) //检查工序的换算率是否小于零
                            {
                                errorInspectRowNumber.Add(rowNo);
                            }
                        }
                        //工序质检绑定情况是否合法校验
                        if (process.IsNeedQualityInspection)
                        {
                            // When quality inspection is required, at least one of process,
                            // first-item or roving inspection must be selected.
                            if (!process.IsProcessInspection && !process.IsFirstItemInspection && !process.IsRovingInspection)
                            {
                                var exc = new BusinessException("MP_ManufactureOrder_00053", rowNo.ToString());//检查“要求生成质检单”为勾选的情况下，是否至少选择一种质检单类型。
                                exc.Variables = new List<string>();
                                exc.Variables.Add(detail.Inventory.Name);
                                exc.Variables.Add(processRowNo.ToString());
                                exc.Variables.Add(process.Process.Name);
                                throw exc;
                            }
                            // A first-item control type that includes SelectMPDL is allowed only
                            // after dispatching has started on the order.
                            if (!dto.IsStartDispatching && process.IsNeedQualityInspection && process.IsFirstItemInspection)
                            {
                                if (process.FirstItemInspectionControlType != null &&
                                    process.FirstItemInspectionControlType.Contains(SCMEnum.QMFirstItemInspectionControlType.SelectMPDL.Id))
                                {
                                    var exc = new BusinessException("MP_ManufactureOrder_00054", rowNo.ToString());//请先进行派工安排，确认设备选型
                                    exc.Variables = new List<string>();
                                    exc.Variables.Add(detail.Inventory.Name);
                                    exc.Variables.Add(processRowNo.ToString());
                                    exc.Variables.Add(process.Process.Name);
                                    throw exc;
                                }
                            }
                            // An outsourced process with first-item inspection cannot use the
                            // equipment, team group, work center or worker control types.
                            if (process.ProcessingType?.Id == SCMEnum.ProcessModeType.OutSource.Id && process.IsNeedQualityInspection && process.IsFirstItemInspection)//工序明细的逻辑校验
                            {
                                if (process.FirstItemInspectionControlType != null 
                                    && (process.FirstItemInspectionControlType.Contains(SCMEnum.QMFirstItemInspectionControlType.Equipment.Id)
                                    || process.FirstItemInspectionControlType.Contains(SCMEnum.QMFirstItemInspectionControlType.TeamGroup.Id)
                                    || process.FirstItemInspectionControlType.Contains(SCMEnum.QMFirstItemInspectionControlType.WorkCenter.Id)
                                    || process.FirstItemInspectionControlType.Contains(SCMEnum.QMFirstItemInspectionControlType.Worker.Id)))
                                {
                                    var exc = new BusinessException("MP_ManufactureOrder_00055", rowNo.ToString());//工序[工序]勾选要求生成质检单，且选择的“首检类型“存在“设备、工作中心、团组、操作工”时，“外协类型”不能为外协本厂
                                    exc.Variables = new List<string>();
                                    exc.Variables.Add(detail.Inventory.Name);
                                    exc.Variables.Add(processRowNo.ToString());
                                    exc.Variables.Add(process.Process.Name);
                                    throw exc;
                                }
                            }
                        }
                        // This check applies whenever inspection is required, independent of the
                        // inspection-type flags checked above.
                        if (process.IsNeedQualityInspection && process.InspectType == null)
                        {
                            var exc = new BusinessException("MP_ManufactureOrder_00056", rowNo.ToString());//检查“生成质检单类型”是否为空
                            exc.Variables = new List<string>();
                            exc.Variables.Add(detail.Inventory.Name);
                            exc.Variables.Add(processRowNo.ToString());
                            exc.Variables.Add(process.Process.Name);
                            throw exc;
                        }
                    }
                }
            }

            #region 错误检查处理

            // Only the first non-empty list is raised, in this order. For example, if both quota
            // rows and warehouse rows failed, only the quota rows appear in the message.
            if (errorRowQty2.Count > 0)
            {
                string lineNo = string.Join(",", errorRowQty2.ToArray());
                throw new BusinessException("MP_ManufactureOrder_00033", lineNo);
            }
            if (errorRowLineLoss.Count > 0)
            {
                string lineNo = string.Join(",", errorRowLineLoss.ToArray());
                throw new BusinessException("MP_ManufactureOrder_00041", lineNo);
            }
            if (errorRowRate.Count > 0)
            {
                string lineNo = string.Join(",", errorRowRate.ToArray());
                throw new BusinessException("MP_ManufactureOrder_00039", lineNo);
            }
            if (errorRowWarehouse.Count > 0)
            {
                string lineNo = string.Join(",", errorRowWarehouse.ToArray());
                throw new BusinessException("MP_ManufactureOrder_00035", lineNo);
            }
            if (errorRowInvalid.Count > 0)
            {
                string lineNo = string.Join(",", errorRowInvalid.ToArray());
                throw new BusinessException("MP_ManufactureOrder_00036", lineNo);
            }
            if (errorRowLoss.Count > 0)
            {
                string lineNo = string.Join(",", errorRowLoss.ToArray());
                throw new BusinessException("MP_ManufactureOrder_00037", lineNo);
            }
            if (errorRowValueType.Count > 0)
            {
                string lineNo = string.Join(",", errorRowValueType.ToArray());
                throw new BusinessException("MP_ManufactureOrder_00038", lineNo);
            }
            if (errorRowCircle.Count > 0)
            {
                string lineNo = string.Join(",", errorRowCircle.ToArray());
                throw new BusinessException("MP_ManufactureOrder_00040", lineNo);
            }
            if (errorRowIsSerialNumber.Count > 0)
            {
                string lineNo = string.Join(",", errorRowIsSerialNumber.ToArray());
                throw new BusinessException("MP_ManufactureOrder_00042", lineNo);
            }
            if (errorRowMachine.Count > 0)
            {
                string lineNo = string.Join(",", errorRowMachine.ToArray());
                throw new BusinessException("MP_UA_00045", lineNo);
            }
            if (errorInspectRowNumber.Count > 0)
            {
                string lineNo = string.Join(",", errorInspectRowNumber);
                throw new BusinessException("MP_ManufactureOrder_00052", lineNo);
            }
            if (errorRowBatch.Count > 0)
            {
                string lineNo = string.Join(",", errorRowBatch);
                throw new BusinessException("MP_ManufactureOrder_DetailBatchNumRepeat", lineNo);
            }
            // Calling Equals on the literal strings keeps a null option value from throwing.
            // Convert.ToString turns a null dynamic field into an empty string.
            string hPPriceControlOccasionOpt = SCMOption.GetHPPriceControlOccasionOutSource();
            string formSource = Convert.ToString(dto.GetDynamicFieldValue("formSource"));
            //是多品种投产通过
            if ("MultiIntoProduction".Equals(formSource) && "SAVE".Equals(hPPriceControlOccasionOpt))
            {
                // The highest-price control check runs only when the order comes from
                // multi-variety production and the outsourcing price option is "SAVE".
                IsHighestPPriceControlPass(dto, true);
            }
          
            // The batch-number check runs last, only after every other check has passed.
            CheckBatchNumExists(dto);
            #endregion
        }
	}
}
