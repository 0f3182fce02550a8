/*
 * Validates manufacture-order DTOs before they are created, updated, deleted or audited, and
 * throws BusinessException with an error code when a rule fails. CheckCreate, CheckUpdate,
 * CheckDelete and CheckAudit chain into smaller checks. The per-row material checks return a bool
 * and report the failing reason through out flags, so the caller can pick the message. Several
 * checks compare the submitted order with the earlier state kept in the "__old_dto__" dynamic
 * field, matching rows by their ID as strings. Most checks skip rows with DTOStatus.Deleted. The
 * delete checks inspect those rows and refuse any removal where stock, dispatching or transfer
 * counts are already positive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.Versioning;
using Ufida.T.MP.BE;
using Ufida.T.MP.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.DtoSupport;
using Ufida.T.BAP.BusinessApplication;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.BAP.BusinessApplication.Set;
using Ufida.T.EAP.Query.Linq.StandardSql;
using Ufida.T.EAP.DTO;
using Ufida.T.SM.Base.AF;
using Ufida.T.SM.Base;
using Ufida.T.EAP.Query.Domains.SqlExpress;
using Ufida.T.MP.Interface;
using Ufida.T.EAP.Query.QueryExt.DTOs;
using Ufida.T.BAP.BusinessApplication.BusinessVoucher;
using Ufida.T.EAP.Interface;
using Ufida.T.SCM.BusinessApplication.ExpenseAndCostDispense;
using Ufida.T.BAP.BusinessApplication.BatchCode;
using Ufida.T.BAP.BusinessApplication.InventoryBalance;
using Ufida.T.BAP.BusinessApplication.InventoryBalance.DTO;
using Ufida.T.EAP.ObjectTracking;
using Ufida.T.EAP.Data;
using Ufida.T.BAP.BusinessApplication.Inventory;
using Ufida.T.BAP.BusinessApplication.UserDefinedField.Hook;
using Ufida.T.DI.DTO;
using Ufida.T.EAP.BpPhaseRuntime;
using Ufida.T.EAP.Query;
using Ufida.T.EAP.BpPhaseRuntimePCActivity;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.OM.Interface;
using Ufida.T.UA.MP;

namespace Ufida.T.MP.BP
{
    using InventoryDTO = Ufida.T.AA.DTO.InventoryDTO;
    // 制造订单表单BP
    public partial class ManufactureOrderBP : BusinessVoucherBpBase<ManufactureOrder, ManufactureOrderDTO>
    {
        /// <summary>
        /// Returns true when the material row's needed quantity agrees with the finished-product
        /// quantity through the son/parent scale under some rounding order, or when none of the
        /// relevant values changed since the old DTO.
        /// </summary>
        private bool CheckQuantity(ManufactureOrderDTO dto, ManufactureOrderDetailDTO detail, ManufactureOrderMaterialDetailDTO materialDetail, FormatPrecisionHelper formatPrecisionHelper)
        {
            // Substitute rows skip the ratio rule entirely.
            if (IsSubstitute(materialDetail))
            {
                return true;
            }
            // The old DTO is absent for a new order; the lookup helpers then return null and all
            // four old values stay 0.
            ManufactureOrderDTO oldDto = dto.GetDynamicFieldValue("__old_dto__") as ManufactureOrderDTO;

            decimal detailNeededQuantity = 0;
            decimal materialSonNeededQuantity = 0;
            decimal materialSonScaleQuantity = 0;
            decimal materialParentScaleQuantity = 0;

            // A detail missing from the old DTO leaves detailNeededQuantity at 0, so the unchanged
            // shortcut below can only match if the new quantity is also 0.
            ManufactureOrderDetailDTO oldDetailDTO = getManufactureOrderDetailDTO(oldDto, Convert.ToString(detail.ID));
            if (oldDetailDTO != null)
            {
                detailNeededQuantity = oldDetailDTO.BaseQuantity ?? 0;
            }

            ManufactureOrderMaterialDetailDTO oldMaterialDetailDTO = getManufactureOrderMaterialDetailDTO(oldDetailDTO, Convert.ToString(materialDetail.ID));
            if (oldMaterialDetailDTO != null)
            {
                materialSonNeededQuantity = oldMaterialDetailDTO.SonNeededQuantity ?? 0;
                materialSonScaleQuantity = oldMaterialDetailDTO.SonScaleQuantity ?? 0;
                materialParentScaleQuantity = oldMaterialDetailDTO.ParentScaleQuantity ?? 0;
            }

            decimal detailQuantity = detail.Quantity ?? 0;
            // Quantity is used when the row's unit ID equals the inventory's unit ID (compared as
            // strings); otherwise Quantity2 is taken. Either one is compared with the old row's
            // BaseQuantity below.
            if (!Convert.ToString(detail.Idunit).Equals(Convert.ToString(detail.Inventory.Idunit)))
            {
                detailQuantity = detail.Quantity2 ?? 0;
            }

            decimal materialQuantity = materialDetail.SonNeededQuantity ?? 0;
            decimal materialSonScaleQuantity2 = materialDetail.SonScaleQuantity ?? 0;
            decimal materialParentScaleQuantity2 = materialDetail.ParentScaleQuantity ?? 0;
            decimal subsitutionQuantity = materialDetail.Quantity ?? 0;


            // Unchanged rows are accepted without recomputing, so a row saved earlier is not
            // rejected again. Example: old and new both 10 / 2 / 1 / 5 returns true here.
            if (detailNeededQuantity.Equals(detailQuantity) && materialSonNeededQuantity.Equals(materialQuantity) &&
                materialSonScaleQuantity.Equals(materialSonScaleQuantity2) && materialParentScaleQuantity.Equals(materialParentScaleQuantity2))
            {
                return true;
            }
            // For a row whose SubstituteType has the enum code "02", equal SonNeededQuantity and
            // Quantity are enough to pass.
            EnumItem shiftType = SCMEnum.GetEnumValue("SubstituteType", "02");
            if (materialDetail.SubstituteType != null && materialDetail.SubstituteType.Id == shiftType.Id
                 && materialQuantity == subsitutionQuantity)
            {
                return true;
            }

            // Stays false when none of the six variants matches, and the method then returns
            // false.
            bool isValidF = false;

            // Six formula variants are tried because rounding can happen at different points.
            // Example: detail 3, son scale 1, parent scale 3 gives 3*1/3 = 1, but rounding 1/3
            // first to 0.3333 gives 0.9999, so either 1 or 0.9999 is accepted. A zero parent
            // scale or son scale reaches a decimal division here and throws
            // DivideByZeroException before the later variants run. A zero detail quantity skips
            // the last two variants.
            if(materialQuantity == formatPrecisionHelper.FormatQuantity(detailQuantity * materialSonScaleQuantity2 / materialParentScaleQuantity2))
            {
                isValidF = true;
            }
            else if(materialQuantity == formatPrecisionHelper.FormatQuantity(detailQuantity * formatPrecisionHelper.FormatQuantity(materialSonScaleQuantity2 / materialParentScaleQuantity2)))
            {
                isValidF = true;
            }
            else if(detailQuantity == formatPrecisionHelper.FormatQuantity(materialQuantity * formatPrecisionHelper.FormatQuantity(materialParentScaleQuantity2 / materialSonScaleQuantity2)))
            {
                isValidF = true;
            }
            else if (detailQuantity == formatPrecisionHelper.FormatQuantity(materialQuantity * materialParentScaleQuantity2 / materialSonScaleQuantity2))
            {
                isValidF = true;
            }
            else if (detailQuantity != 0 && materialSonScaleQuantity2 == formatPrecisionHelper.FormatQuantity(materialQuantity * materialParentScaleQuantity2 / detailQuantity))
            {
                isValidF = true;
            }
            else if (detailQuantity != 0 && materialSonScaleQuantity2 == formatPrecisionHelper.FormatQuantity(materialQuantity * formatPrecisionHelper.FormatQuantity(materialParentScaleQuantity2 / detailQuantity)))
            {
                isValidF = true;
            }
            
            return isValidF;
        }

        /// <summary>
        /// Walks the non-deleted finished-product rows and their non-deleted process rows. The
        /// first process row without a ProcessingType throws an AllowNone error whose message
        /// carries both row numbers from GetRowNo, so later rows are not examined.
        /// </summary>
        private void CheckVoucherWithDetailMessage(ManufactureOrderDTO dto)
        {
            if (dto.ManufactureOrderDetails != null)
            {
                foreach (ManufactureOrderDetailDTO detailDto in dto.ManufactureOrderDetails)
                {
                    if (detailDto.Status != DTOStatus.Deleted)
                    {
                        int row = GetRowNo(detailDto);
                        if (detailDto.ManufactureOrderProcessDetails != null)
                        {
                            foreach (ManufactureOrderProcessDetailDTO processDetailDto in detailDto.ManufactureOrderProcessDetails)
                            {
                                if (processDetailDto.Status != DTOStatus.Deleted)
                                {
                                    int processRow = GetRowNo(processDetailDto);
                                    if (processDetailDto.ProcessingType == null)
                                    {
                                        throw new BusinessException("MP_GenerateVoucher_AllowNone_Exception",
                                            string.Format("产成品明细页签,行号{0};" + "工序明细页签,行号{1}" + ",加工类型", row, processRow));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the voucher service's generic DataCheck for "ManufactureOrder". Only
        /// DataCheckException is translated, into a BusinessException with a code from GetErrorCode
        /// and the exception's Title as text; other exceptions propagate unchanged.
        /// </summary>
        private void CheckVoucher(ManufactureOrderDTO dto)
        {
            IVoucherService service = ServiceFactory.getService() as IVoucherService;
            try
            {
                service.DataCheck("ManufactureOrder", dto);
            }
            catch (DataCheckException ex)
            {
                throw new BusinessException(GetErrorCode(ex), ex == null ? string.Empty : ex.Title);
            }
        }

        /// <summary>
        /// AllowNone and AllowNull share one code. Any other DataErrorType, including null (a
        /// switch on a null string takes default), keeps the default code. Example: "MaxLength"
        /// gives MP_GenerateVoucher_MaxLength_Exception.
        /// </summary>
        private string GetErrorCode(DataCheckException ex)
        {
            string errCode = "MP_GenerateVoucher_Default_Exception";
            switch (ex.DataErrorType)
            {
                case "AllowNone":
                case "AllowNull":
                    errCode = "MP_GenerateVoucher_AllowNone_Exception";
                    break;
                case "AllowZero":
                    errCode = "MP_GenerateVoucher_AllowZero_Exception";
                    break;
                case "MaxLength":
                    errCode = "MP_GenerateVoucher_MaxLength_Exception";
                    break;
                default:
                    break;
            }
            return errCode;
        }

        /// <summary>
        /// Linear search by ID string. A null order or an empty id yields null, as does no match;
        /// with duplicate IDs the first row wins.
        /// </summary>
        private ManufactureOrderDetailDTO getManufactureOrderDetailDTO(ManufactureOrderDTO dto, string id)
        {
            if (dto == null)
            {
                return null;
            }
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            foreach (ManufactureOrderDetailDTO detailDTO in dto.ManufactureOrderDetails)
            {
                if (id.Equals(Convert.ToString(detailDTO.ID)))
                {
                    return detailDTO;
                }
            }
            return null;
        }

        /// <summary>
        /// Same lookup as above, one level down, over a finished row's material rows; null is
        /// returned for a null row, an empty id or no match.
        /// </summary>
        private ManufactureOrderMaterialDetailDTO getManufactureOrderMaterialDetailDTO(ManufactureOrderDetailDTO dto, string id)
        {
            if (dto == null)
            {
                return null;
            }
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            foreach (ManufactureOrderMaterialDetailDTO materialDetailDTO in dto.ManufactureOrderMaterialDetails)
            {
                if (id.Equals(Convert.ToString(materialDetailDTO.ID)))
                {
                    return materialDetailDTO;
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike the sibling checks, true here means failure, because the return value is the out
        /// flag. It fires only for an inverted-material row whose inventory is not single-unit and
        /// whose UnitExchangeRate converts to an empty string.
        /// </summary>
        private bool CheckMaterialUnitExchangeRate(ManufactureOrderMaterialDetailDTO materialDetail, out bool isCheckNullError)
        {
            isCheckNullError = false;
            bool isInvertedMaterial = false;
            isInvertedMaterial = Convert.ToBoolean(materialDetail.IsInvertedMaterial);
            if (!materialDetail.Inventory.IsSingleUnit && isInvertedMaterial)
            {
                if (string.IsNullOrEmpty(Convert.ToString(materialDetail.UnitExchangeRate)))
                {
                    isCheckNullError = true;
                }
            }

            return isCheckNullError;
        }

        /// <summary>
        /// Only inverted-material rows are checked; other rows always pass. A failure sets exactly
        /// one flag: the warehouse is unset, or its WarehouseType differs from the manufacture
        /// type. Warehouse is only dereferenced once Idwarehouse is non-empty.
        /// </summary>
        private bool CheckMaterialWarehouse(ManufactureOrderMaterialDetailDTO materialDetail, out bool isCheckNullError, out bool isCheckWarehouseTypeError)
        {
            isCheckNullError = false;
            isCheckWarehouseTypeError = false;
            bool isInvertedMaterial = false;
            isInvertedMaterial = Convert.ToBoolean(materialDetail.IsInvertedMaterial);
            if (isInvertedMaterial)
            {
                if (string.IsNullOrEmpty(Convert.ToString(materialDetail.Idwarehouse)))
                {
                    isCheckNullError = true;
                }
                else if (!SCMEnum.WarehouseType.WarehouseTypeManufacture.Id.Equals(materialDetail.Warehouse.WarehouseType.Id))
                {
                    isCheckWarehouseTypeError = true;
                }
            }

            if (isCheckNullError || isCheckWarehouseTypeError)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Deleted rows pass. For inverted-material rows, the inventory's dynamic fields
        /// Userfreeitem0 to Userfreeitem9 with the value "1" mark a free item the row must fill in
        /// the same-numbered freeitem field.
        /// </summary>
        private bool CheckMaterialFreeitem(ManufactureOrderMaterialDetailDTO materialDetail, out bool isCheckNullError)
        {
            isCheckNullError = false;
            if (materialDetail.Status == DTOStatus.Deleted)
            {
                return true;
            }

            if (Convert.ToBoolean(materialDetail.IsInvertedMaterial))
            {
                InventoryDTO inventoryDTO = materialDetail.Inventory;
                if (inventoryDTO != null)
                {
                    string field = "Userfreeitem";
                    string fieldSender = "freeitem";
                    // Example: Userfreeitem3 is "1" and freeitem3 is empty, so the flag is set and
                    // the loop stops; the method then returns false. A null inventory skips the
                    // loop and passes.
                    for (int i = 0; i < 10; i++)
                    {
                        string isFreeItem = Convert.ToString(inventoryDTO.GetDynamicFieldValue(
                            field + i.ToString()));
                        if ("1".Equals(isFreeItem) && (string.IsNullOrEmpty(Convert.ToString(materialDetail.GetDynamicFieldValue(fieldSender + i.ToString())))))
                        {
                            isCheckNullError = true;
                            break;
                        }
                    }
                }
            }

            if (isCheckNullError)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// fieldName names a field on the material row that is read through GetFieldValue and
        /// converted to bool. Only when it is true does the inventory's value type matter; a null
        /// inventory or value type passes.
        /// </summary>
        private bool CheckMaterialInventoryValueType(
            ManufactureOrderMaterialDetailDTO materialDetail, out bool isCheckInventoryValueTypeError,
            string fieldName)
        {
            isCheckInventoryValueTypeError = false;
            if (materialDetail.Status == DTOStatus.Deleted)
            {
                return true;
            }

            if (Convert.ToBoolean(materialDetail.GetFieldValue(fieldName)))
            {
                InventoryDTO inventoryDTO = materialDetail.Inventory;
                if (inventoryDTO != null && inventoryDTO.ValueType != null)
                {
                    // Two value-type IDs are rejected here, compared as strings against
                    // ValueType.Id.
                    if ("133".Equals(inventoryDTO.ValueType.Id) || "423".Equals(inventoryDTO.ValueType.Id))
                    {
                        isCheckInventoryValueTypeError = true;
                    }
                }
            }
            if (isCheckInventoryValueTypeError)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Fails only for a non-deleted row that is flagged IsInvertedMaterial and whose inventory
        /// is serial-numbered; the local variable holds the inverted-material flag despite its
        /// name.
        /// </summary>
        private bool CheckMaterialInventoryIsSerialNumber(ManufactureOrderMaterialDetailDTO materialDetail)
        {
            bool isInventoryIsSerialNumber = false;
            if (materialDetail.Status == DTOStatus.Deleted)
            {
                return true;
            }

            isInventoryIsSerialNumber = Convert.ToBoolean(materialDetail.IsInvertedMaterial);
            InventoryDTO inventoryDTO = materialDetail.Inventory;
            if (inventoryDTO != null && inventoryDTO.IsSerialNumber && isInventoryIsSerialNumber)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Does nothing unless ISCheckMaterialDataFromBOM is set. Example: detail Idbom "A" and a
        /// material row with IsFromBom and IdBom "B" fails. An empty detail BOM, or a row not taken
        /// from a BOM, passes.
        /// </summary>
        private bool CheckMaterialBom(ManufactureOrderDetailDTO detail,
            ManufactureOrderMaterialDetailDTO materialDetail)
        {
            if (!ISCheckMaterialDataFromBOM)
            {
                return true;
            }
            string bomId = Convert.ToString(detail.Idbom);
            string matrialBomId = Convert.ToString(materialDetail.IdBom);
            if (!string.IsNullOrEmpty(bomId) && materialDetail.IsFromBom && !bomId.Equals(matrialBomId))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Collects row numbers (Code parsed as int, plus one) of finished rows that block saving.
        /// These are deleted rows with stock, plus any row that holds a deleted material row with
        /// stock. Each number is added once. A Code that is not an integer makes int.Parse throw
        /// FormatException.
        /// </summary>
        private List<int> CheckForDeleteRow(ManufactureOrderDTO dto)
        {
            List<int> voucherOrFirstMaterialRowCode = new List<int>();
            foreach (ManufactureOrderDetailDTO detailDto in dto.ManufactureOrderDetails)
            {
                if (detailDto.Status == DTOStatus.Deleted)
                {
                    // A deleted row with stock is reported directly, and its material rows are
                    // then not scanned.
                    if (detailDto.TotalStockCount > 0)
                    {
                        int voucherNo = int.Parse(detailDto.Code) + 1;
                        if (!voucherOrFirstMaterialRowCode.Contains(voucherNo))
                        {
                            voucherOrFirstMaterialRowCode.Add(voucherNo);
                        }
                    }
                    else
                    {
                        if (detailDto.ManufactureOrderMaterialDetails != null &&
                            detailDto.ManufactureOrderMaterialDetails.Count > 0)
                        {
                            CheckMaterialRowsForDeleteRow(detailDto, ref voucherOrFirstMaterialRowCode);
                        }
                    }
                }
                else
                {
                    // Rows that are kept still matter, because one of their material rows may have
                    // been deleted after stock was taken against it.
                    CheckMaterialRowsForDeleteRow(detailDto, ref voucherOrFirstMaterialRowCode);
                }
            }
            return voucherOrFirstMaterialRowCode;
        }

        /// <summary>
        /// Reports the parent finished row's number rather than the material row's. Both branches
        /// break at the first deleted material row with stock, so each detail contributes at most
        /// one entry.
        /// </summary>
        private void CheckMaterialRowsForDeleteRow(ManufactureOrderDetailDTO detail,
            ref List<int> rowCode)
        {
            if (detail == null || detail.ManufactureOrderMaterialDetails == null ||
                detail.ManufactureOrderMaterialDetails.Count < 1)
            {
                return;
            }
            else
            {
                foreach (ManufactureOrderMaterialDetailDTO materialDetail in detail.ManufactureOrderMaterialDetails)
                {
                    if (materialDetail.Status == DTOStatus.Deleted && materialDetail.TotalStockCount > 0)
                    {
                        int materialRowNo = int.Parse(detail.Code) + 1;
                        if (rowCode.Contains(materialRowNo))
                        {
                            break;
                        }
                        else
                        {
                            rowCode.Add(materialRowNo);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The deletion rules run before CheckSave, so a blocked deletion is reported before any
        /// save-level error.
        /// </summary>
        private void CheckCreate(ManufactureOrderDTO dto)
        {
            CheckisAllowDelete(dto);
            CheckSave(dto);
        }
        /// <summary>
        /// Applies the highest-price control. Because &amp;&amp; binds tighter than ||, a
        /// non-forced call returns early when neither IsFromList nor IsFromToDoList is set, or when
        /// IsHaveWFAudit is present.
        /// </summary>
        protected void IsHighestPPriceControlPass(Ufida.T.EAP.Domains.DTO dto, bool isCheck = false)
        {
            if (!isCheck)
            {
                if (dto.GetDynamicFieldValue("IsFromList") == null
                    && dto.GetDynamicFieldValue("IsFromToDoList") == null
                    || dto.GetDynamicFieldValue("IsHaveWFAudit") != null)
                {
                    return;
                }
            }

            // Past the guard, the control runs when it is forced or when the outsourcing option
            // returns "AUDIT"; any other option value returns without checking.
            if (isCheck || "AUDIT".Equals(SCMOption.GetHPPriceControlOccasionOutSource()))
            {
                IOutSourcePriceControl outSourcePriceControl = ServiceFactory.getService() as IOutSourcePriceControl;

                // Under a workflow audit process, the GZQ variant is called and its outcome is not
                // inspected here. Otherwise any result string other than "NULL" rejects the audit.
                if (HasWFAuditProcess)
                {
                    outSourcePriceControl.HighestPriceControlForGZQ(dto);
                }
                else
                {
                    UFTable RtnTable = null;
                    string sRtn = null;
                    outSourcePriceControl.HighestPriceControl(dto, out RtnTable, out sRtn);
                    if (sRtn != "NULL")
                    {
                        throw new BusinessException("OM_ClientTip_Common_PriceControl_AUDIT");
                    }
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// CheckSave runs first. The update is then refused when IsExecuting returns a non-blank
        /// list of voucher codes, and that list is placed in front of the message text.
        /// </summary>
        private void CheckUpdate(ManufactureOrderDTO dto)
        {
            CheckSave(dto);
            #region 工单已经下达的不允许在修改----》
            string voucherCodeList = IsExecuting(dto);
            if (!string.IsNullOrWhiteSpace(voucherCodeList))
            {
                throw new BusinessException("MP_IsExecuted", voucherCodeList + "，不能修改！");
            }
            #endregion
        }

        /// <summary>
        /// Only rows present in the old DTO are examined, so newly added rows are ignored; with no
        /// old DTO nothing is checked.
        /// </summary>
        private void CheckAllowChangeInventory(ManufactureOrderDTO orderDTO)
        {
            ManufactureOrderDTO oldDTO = orderDTO.GetDynamicFieldValue("__old_dto__") as ManufactureOrderDTO;
            if (oldDTO == null)
            {
                return;
            }
            foreach (var manufactureOrderDetail in oldDTO.ManufactureOrderDetails)
            {
                var newDetail = orderDTO.ManufactureOrderDetails.FirstOrDefault(detail =>
                    Convert.ToString(detail.ID).Equals(Convert.ToString(manufactureOrderDetail.ID)));
                // GetValueOrDefault treats null counts as 0, so only a positive dispatching or
                // transfer count marks the process as started.
                var dispatchedProcess = manufactureOrderDetail.ManufactureOrderProcessDetails.FirstOrDefault(detail =>
                    detail.TotalDispatchingCount.GetValueOrDefault() > 0 || detail.TotalTranferCount.GetValueOrDefault() > 0);
                // A finished row that has stock, or that has a started process, may neither
                // disappear nor change its inventory. Inventory IDs are compared as strings.
                if ((manufactureOrderDetail.TotalStockCount > 0 || dispatchedProcess != null) && (newDetail == null || !Convert.ToString(manufactureOrderDetail.Idinventory).Equals(Convert.ToString(newDetail.Idinventory))))
                {
                    throw new BusinessException("MP_ManufactureOrder_00025");
                }

                foreach (var manufactureOrderMaterialDetail in manufactureOrderDetail.ManufactureOrderMaterialDetails)
                {
                    // newDetail is null when the old detail is missing from the new order. That only
                    // gets past the check above when nothing was issued, and then this lookup
                    // dereferences null.
                    var materialDetail = newDetail.ManufactureOrderMaterialDetails.FirstOrDefault(detail =>
                        Convert.ToString(detail.ID).Equals(
                            Convert.ToString(manufactureOrderMaterialDetail.ID)));
                    // A material row with stock or dispatching must still exist in the new row
                    // with the same inventory ID.
                    if (manufactureOrderMaterialDetail.TotalStockCount > 0 ||
                        manufactureOrderMaterialDetail.TotalDispatchingCount > 0)
                    {
                        if (materialDetail == null || !Convert
                                .ToString(manufactureOrderMaterialDetail.Idinventory)
                                .Equals(Convert.ToString(materialDetail.Idinventory)))
                        {
                            throw new BusinessException("MP_ManufactureOrder_00014");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Throws MP_UA_00004 as soon as any deleted row already has stock, dispatching or transfer
        /// counts. Material and process rows are scanned even under kept finished rows, so deleting
        /// a started child row is caught as well.
        /// </summary>
        private void CheckisAllowDelete(ManufactureOrderDTO dto)
        {
            foreach (ManufactureOrderDetailDTO detailDTO in dto.ManufactureOrderDetails)
            {
                if (detailDTO.Status == DTOStatus.Deleted)
                {
                    if (detailDTO.TotalStockCount > 0)
                    {
                        throw new BusinessException("MP_UA_00004");
                    }
                }
                foreach (ManufactureOrderMaterialDetailDTO materialDetailDto in detailDTO.ManufactureOrderMaterialDetails)
                {
                    if (materialDetailDto.Status == DTOStatus.Deleted)
                    {
                        if (materialDetailDto.TotalStockCount > 0)
                        {
                            throw new BusinessException("MP_UA_00004");
                        }
                        if (materialDetailDto.TotalDispatchingCount > 0)
                        {
                            throw new BusinessException("MP_UA_00004");
                        }
                    }
                }

                foreach (ManufactureOrderProcessDetailDTO processDetailDTO in detailDTO.ManufactureOrderProcessDetails)
                {
                    if (processDetailDTO.Status == DTOStatus.Deleted)
                    {
                        if (processDetailDTO.TotalDispatchingCount > 0)
                        {
                            throw new BusinessException("MP_UA_00004");
                        }
                        if (processDetailDTO.TotalTranferCount > 0)
                        {
                            throw new BusinessException("MP_UA_00004");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure throws: the voucher-state "01" rule
        /// under an audit process, running vouchers, the voucher-state "02" rule, the period check
        /// and quality-inspection links.
        /// </summary>
        private void CheckDelete(ManufactureOrderDTO dto)
        {
            if (HasAuditProcess && dto.VoucherState.Code == "01")
            {
                throw new BusinessException("MP_UA_00009");
            }
            #region 工单已经下达的不允许在修改----》
            string voucherCodeList = IsExecuting(dto);
            if (!string.IsNullOrWhiteSpace(voucherCodeList))
            {
                throw new BusinessException("MP_IsExecuted", voucherCodeList + "，不能删除！");
            }
            #endregion
            if (dto.VoucherState.Code == "02")
            {
                throw new BusinessException("MP_UA_00035");
            }
            #region 期初判断--------检查期初
            CheckForPeriodValidate(dto);
            #endregion
            #region 检验单明细判断
            CheckQualityInspectVoucherRelated(dto);
            #endregion
        }


        /// <summary>
        /// Material presence is checked first. The price control then runs unforced, so it applies
        /// only under the conditions in IsHighestPPriceControlPass.
        /// </summary>
        public void CheckAudit(ManufactureOrderDTO dto)
        {
            CheckHasMaterial(dto, "");
            IsHighestPPriceControlPass(dto);
        }

        /// <summary>
        /// Each inner check reads GetEnableDispatchingState on its own. An empty state and "02"
        /// both lead to CheckMastHasMaterial, "03" leads to the all-rows rule, and other values
        /// check nothing here.
        /// </summary>
        private void CheckHasMaterial(ManufactureOrderDTO dto, String message = "")
        {
            CheckHasMaterialForNotEnableDispatching(dto, message);
            CheckHasMaterialForEnableDispatching(dto, message);
        }
        private void CheckHasMaterialForNotEnableDispatching(ManufactureOrderDTO dto, String message = "")
        {
            if (GetEnableDispatchingState(dto) == string.Empty)
            {
                CheckMastHasMaterial(dto, message);
            }
        }
        /// <summary>
        /// 启用发料时需要校验是否已维护所有原材料明细
        /// </summary>
        /// <param name="dto"></param>
        private void CheckHasMaterialForEnableDispatching(ManufactureOrderDTO dto, String message = "")
        {
            CheckHasMaterialForEnableDispatchingOn01(dto, message);
            CheckHasMaterialForEnableDispatchingOn02(dto, message);
            CheckHasMaterialForEnableDispatchingOn03(dto, message);

        }
        private void CheckHasMaterialForEnableDispatchingOn01(ManufactureOrderDTO dto, String message = "")
        {
            GetEnableDispatchingState(dto);
        }
        private void CheckHasMaterialForEnableDispatchingOn02(ManufactureOrderDTO dto, String message = "")
        {
            if (GetEnableDispatchingState(dto) == "02")
            {
                CheckMastHasMaterial(dto, message);
            }
        }
        /// <summary>
        /// Non-deleted finished rows are numbered 1, 2, 3 in order, skipping deleted ones. The
        /// error fires only when every such row lacks a non-deleted material row.
        /// </summary>
        private void CheckHasMaterialForEnableDispatchingOn03(ManufactureOrderDTO dto, String message = "")
        {
            if (GetEnableDispatchingState(dto) == "03")
            {
                List<int> noMaterialDetailRows = new List<int>() { };
                int actualRow = 0;
                foreach (ManufactureOrderDetailDTO detail in dto.ManufactureOrderDetails)
                {
                    if (detail.Status != DTOStatus.Deleted)
                    {
                        actualRow++;
                        if (detail.ManufactureOrderMaterialDetails
                            .Where(p => p.Status != DTOStatus.Deleted).Count() == 0)
                        {
                            noMaterialDetailRows.Add(actualRow);
                        }
                    }
                }
                // Example: rows A with no materials, B deleted and C with one material give the
                // list [1] against a count of 2, so nothing is thrown. If C had none too, the
                // message would carry "1,2". With no non-deleted rows, both counts are 0 and the
                // error fires with an empty row list.
                if (noMaterialDetailRows.Count == actualRow)
                {
                    string actualRowStr = string.Join(",", noMaterialDetailRows.ToArray());
                    object value = dto.GetFieldValue("IsFromGZQ");
                    bool isFromGZQ = false;
                    if (value != null)
                    {
                        bool.TryParse(Convert.ToString(value), out isFromGZQ);
                    }

                    throw new BusinessException("MP_ManufactureOrder_MaterialControlForSmartWork03", actualRowStr);
                }
            }
        }
    }
}
