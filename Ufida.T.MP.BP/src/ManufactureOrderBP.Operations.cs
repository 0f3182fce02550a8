using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.BAP.BusinessApplication.BusinessVoucher;
using Ufida.T.MP.DTO;
using Ufida.T.MP.BE;
using Ufida.T.BAP.BusinessApplication.Voucher;
using Ufida.T.BAP.BusinessApplication.Entity.Inspection.Option;
using Ufida.T.BAP.BusinessApplication.Entity.BusinessLog;
using Ufida.T.BAP.BusinessApplication.Entity.Locker;
using Ufida.T.BAP.BusinessApplication.Entity.CommonRule;
using Ufida.T.BAP.BusinessApplication.BusinessLog;
using Ufida.T.UA.MP.ManufactureOrder.SourceAndTraceRelation;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.Domains;
using Ufida.T.UA.MP.ManufactureOrderModels;
using Ufida.T.MP.Interface;
using Ufida.T.BAP.BusinessApplication.Entity;
using Ufida.T.ST.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.SA.Interface;
using Ufida.T.Process.Base;
using Ufida.T.EAP.Interface;
using Ufida.T.SCM.DomainModels.BusinessDocuments.Vouchers.VouchersExtention;
using Ufida.T.EAP.Voucher.Interface;
using Ufida.T.SCM.BusinessApplication;

namespace Ufida.T.MP.BP
{
    public partial class ManufactureOrderBP : BusinessVoucherBpBase<ManufactureOrder, ManufactureOrderDTO>
    {
        /// <summary>
        /// Stashes extension values before Create and reapplies them afterwards, because the stash
        /// step blanks ProductionDate and ExpiryDate on the details. When an audit process exists,
        /// a reloaded copy is audited. The returned order is loaded again after that, so it
        /// reflects the audited state with the stash and the auto flag applied.
        /// </summary>
        public ManufactureOrderDTO CreateByAuto(ManufactureOrderDTO dto)
        {
            this.SetAutoGenerateVoucherFlag(dto);
            // Must run before Create: it records each detail's values by Code and resets the typed
            // ProductionDate and ExpiryDate on the passed details to DateTime.MinValue.
            Dictionary<string, IList<object>> batchInfos = GetManufactureOrderExtendInfo(dto);
            Create(dto);
            // Writes the stashed values back onto the in-memory dto after Create has run; later
            // reloads get them again from the same stash.
            SetManufactureOrderExtendInfo(dto, batchInfos);
            if (this.HasAuditProcess)
            {
                // Audit works on a reloaded copy rather than on dto, and that copy carries the
                // stash and the auto flag.
                var newdto = GetManufactureOrderForAuto(dto, batchInfos);
                Audit(newdto);
            }
            // A second reload, so the caller sees the state after any audit.
            return GetManufactureOrderForAuto(dto, batchInfos);
        }
        /// <summary>
        /// Same sequence as CreateByAuto, except that the retail source record is created after the
        /// extension values are restored and before the optional audit.
        /// </summary>
        public ManufactureOrderDTO CreateByRetail(ManufactureOrderDTO dto)
        {
            this.SetAutoGenerateVoucherFlag(dto);
            Dictionary<string, IList<object>> batchInfos = GetManufactureOrderExtendInfo(dto);
            Create(dto);
            SetManufactureOrderExtendInfo(dto, batchInfos);
            // Records the retail source for the new order, using dto after its stashed values were
            // put back.
            ManufactureOrderSourceRetail manufactureOrderSourceRetail = new ManufactureOrderSourceRetail();
            manufactureOrderSourceRetail.Create(dto);
            if (this.HasAuditProcess)
            {
                var newdto = GetManufactureOrderForAuto(dto, batchInfos);
                Audit(newdto);
            }
            return GetManufactureOrderForAuto(dto, batchInfos);
        }
        /// <summary>
        /// Unlike the auto and retail paths, no extension values are stashed. Instead, the reloaded
        /// order gets ExpiryDate and ProductionDate copied from the input details matched by
        /// SaleDeliveryDetailId.
        /// </summary>
        public ManufactureOrderDTO CreateByCyvaRia(ManufactureOrderDTO dto)
        {
            this.SetAutoGenerateVoucherFlag(dto);
            Create(dto);
            if (this.HasAuditProcess)
            {
                var newdto = GetManufactureOrderForCyvaRia(dto);
                Audit(newdto);
            }
            return GetManufactureOrderForCyvaRia(dto);
        }
        /// <summary>
        /// 设置dto的标识，表示是自动产生的生产订单
        /// </summary>
        /// <param name="dto"></param>
        private void SetAutoGenerateVoucherFlag(ManufactureOrderDTO dto)
        {
            // Stored as a dynamic field under "__autogenerate". The shown code only ever sets it,
            // and it is set again on each reloaded copy so the flag travels with the order into
            // Audit and back to the caller.
            dto.SetDynamicFieldValue("__autogenerate", "autogenerate");
        }

        /// <summary>
        /// When an audit process exists, the order is unaudited first, so that Delete, which starts
        /// with CheckDelete, acts on an unaudited order.
        /// </summary>
        public void DeleteByCyvaRia(ManufactureOrderDTO dto)
        {
            if (this.HasAuditProcess)
            {
                //单据弃审
                this.Unaudit(dto);
            }
            //删除生产订单
            this.Delete(dto);
        }

        /// <summary>
        /// 重新获取生产订单数据 并恢复标记数据
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="batchInfos"></param>
        /// <returns></returns> 
        private ManufactureOrderDTO GetManufactureOrderForAuto(ManufactureOrderDTO dto, Dictionary<string, IList<object>> batchInfos)
        {
            // Reads the saved order by ID without an authorization check. Its details are matched
            // to the stash by Code, so a detail with no Code, or with a Code not in the stash,
            // keeps its loaded values.
            var newdto = FindByIdNoAuth(dto.ID);
            this.SetManufactureOrderExtendInfo(newdto, batchInfos);
            this.SetAutoGenerateVoucherFlag(newdto);
            return newdto;
        }

        /// <summary>
        /// 获取生产订单中扩展字段的数据
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        private Dictionary<string, IList<object>> GetManufactureOrderExtendInfo(ManufactureOrderDTO dto)
        {
            // Each entry holds four slots in fixed order: [0] Batch, [1] ProductionDate, [2]
            // ExpiryDate, [3] the SubDetailList dynamic value. A slot is null when its value is
            // absent, and SetManufactureOrderExtendInfo reads the slots by these indexes.
            Dictionary<string, IList<object>> batchInfos = new Dictionary<string, IList<object>>();
            foreach (ManufactureOrderDetailDTO item in dto.ManufactureOrderDetails)
            {
                IList<object> tempValueList = new List<object>();
                if (!String.IsNullOrEmpty(item.Batch))
                {
                    tempValueList.Add(item.Batch);
                }
                else
                {
                    tempValueList.Add(null);
                }
                // A typed date wins over the dynamic field of the same name. Example: if
                // ProductionDate holds a real date, that date is stashed and the detail's field is
                // cleared to DateTime.MinValue. If it is MinValue but the dynamic field converts
                // to a date, the converted date is stashed and the detail is left as is.
                if (item.ProductionDate != DateTime.MinValue)
                {
                    tempValueList.Add(item.ProductionDate);
                    item.ProductionDate = DateTime.MinValue;
                }
                else if (SCMExt.ToDate(item.GetDynamicFieldValue("ProductionDate"), DateTime.MinValue) != DateTime.MinValue)
                {
                    tempValueList.Add(SCMExt.ToDate(item.GetDynamicFieldValue("ProductionDate"), DateTime.MinValue));
                }
                else
                {
                    tempValueList.Add(null);
                }
                // Same precedence as ProductionDate, and the typed ExpiryDate is likewise cleared
                // once it is stashed.
                if (item.ExpiryDate != DateTime.MinValue)
                {
                    tempValueList.Add(item.ExpiryDate);
                    item.ExpiryDate = DateTime.MinValue;
                }
                else if (SCMExt.ToDate(item.GetDynamicFieldValue("ExpiryDate"), DateTime.MinValue) != DateTime.MinValue)
                {
                    tempValueList.Add(SCMExt.ToDate(item.GetDynamicFieldValue("ExpiryDate"), DateTime.MinValue));
                }
                else
                {
                    tempValueList.Add(null);
                }
                if (item.GetDynamicFieldValue("SubDetailList") != null)
                {
                    tempValueList.Add(item.GetDynamicFieldValue("SubDetailList"));
                }
                else
                {
                    tempValueList.Add(null);
                }
                // Keyed by detail Code; Dictionary.Add throws if two details share a Code or a
                // Code is null.
                batchInfos.Add(item.Code, tempValueList);
            }
            return batchInfos;
        }

        /// <summary>
        /// 设置生产订单中扩展字段的数据
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="batchInfos"></param>
        private void SetManufactureOrderExtendInfo(ManufactureOrderDTO dto, Dictionary<string, IList<object>> batchInfos)
        {
            // Only non-null slots overwrite, so a detail whose batch was empty when stashed keeps
            // whatever Batch it has now. The date slots hold boxed DateTime values, which the
            // casts unbox.
            foreach (ManufactureOrderDetailDTO manufactureOrderDetail in dto.ManufactureOrderDetails)
            {
                if (!String.IsNullOrEmpty(manufactureOrderDetail.Code) && batchInfos.ContainsKey(manufactureOrderDetail.Code))
                {
                    var values = batchInfos[manufactureOrderDetail.Code];
                    if (values[0] != null)
                    {
                        manufactureOrderDetail.Batch = values[0].ToString();
                    }
                    if (values[1] != null)
                    {
                        manufactureOrderDetail.ProductionDate = (DateTime)(values[1]);
                    }
                    if (values[2] != null)
                    {
                        manufactureOrderDetail.ExpiryDate = (DateTime)(values[2]);
                    }
                    if (values[3] != null) 
                    {
                        manufactureOrderDetail.SetDynamicFieldValue("SubDetailList", values[3]);
                    }
                }
            }
        }

        /// <summary>
        /// 重新获取生产订单数据 并恢复标记数据
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns> 
        private ManufactureOrderDTO GetManufactureOrderForCyvaRia(ManufactureOrderDTO dto)
        {
            // Reloads the saved order, then copies both dates from input details onto reloaded
            // details that share a SaleDeliveryDetailId. Batch and all other fields stay as
            // loaded.
            var newdto = FindByIdNoAuth(dto.ID);

            Dictionary<string, ManufactureOrderDetailDTO> saleDeliveryDetailIDD =
                new Dictionary<string, ManufactureOrderDetailDTO>();
            // Keyed by the string form of the id; when several input details share an id, only the
            // first one is used.
            foreach (var item in dto.ManufactureOrderDetails)
            {
                if (item.SaleDeliveryDetailId != null && !saleDeliveryDetailIDD.ContainsKey(item.SaleDeliveryDetailId.ToString()))
                {
                    saleDeliveryDetailIDD.Add(item.SaleDeliveryDetailId.ToString(),item);
                }
            }
            foreach (var item in newdto.ManufactureOrderDetails)
            {
                if (item.SaleDeliveryDetailId != null && item.SaleDeliveryDetailId != null && saleDeliveryDetailIDD.ContainsKey(item.SaleDeliveryDetailId.ToString()))
                {
                    var _dto = saleDeliveryDetailIDD[item.SaleDeliveryDetailId.ToString()];
                    // Copied as is, so an input detail whose dates are DateTime.MinValue sets
                    // MinValue on the reloaded detail.
                    item.ExpiryDate = _dto.ExpiryDate;
                    item.ProductionDate = _dto.ProductionDate;
                }
            }
            this.SetAutoGenerateVoucherFlag(newdto);
            return newdto;
        }

        /// <summary>
        /// 根据替代料分组信息重新排列物料明细(保存前)
        /// </summary>
        /// <param name="dto"></param>
        private void ReOrderMaterialDetails(ManufactureOrderDTO dto)
        {
            // Does nothing unless the UA IsUseSubstitute option is on. For each detail, material
            // rows are split into two sets. The base list holds primary rows, rows with no
            // substitute type, and substitute rows that are deleted or have no group id; those
            // substitute rows get their substitute type cleared. The other set holds groups of
            // live substitute rows keyed by SubstituteGroupID.
            if (SCMOption.GetBoolAccValue("UA", "IsUseSubstitute"))
            {
                foreach (var item in dto.ManufactureOrderDetails)
                {
                    bool isUseSubstitute = false; //是否使用了替代料
                    List<ManufactureOrderMaterialDetailDTO> materialDetailDTOlist = new List<ManufactureOrderMaterialDetailDTO>();//物料为空或物料类型是主料的集合
                    Dictionary<string, List<ManufactureOrderMaterialDetailDTO>> substituteGrdict = new Dictionary<string, List<ManufactureOrderMaterialDetailDTO>>();// 替代料分组信息中根据替代料分组ID对应的编码集合
                    foreach (var dtos in item.ManufactureOrderMaterialDetails)
                    {
                        if (dtos.SubstituteType == null || dtos.SubstituteType.Id == "57519")//替代关系类型有两个值，主料/商品替代，主料代表当前物料或替代关系类型为空
                        {
                            materialDetailDTOlist.Add(dtos);
                            continue;
                        }
                        else
                        {
                            isUseSubstitute = true;
                            var SubstituteGroupID = dtos.SubstituteGroupID;
                            List<ManufactureOrderMaterialDetailDTO> dtoList = new List<ManufactureOrderMaterialDetailDTO>();// 替代料分组信息中根据替代料分组ID对应的物料集合
                            if (!string.IsNullOrEmpty(SubstituteGroupID))
                            {
                                if (dtos.Status != DTOStatus.Deleted)
                                {
                                    if (substituteGrdict.ContainsKey(SubstituteGroupID))
                                    {
                                        dtoList = substituteGrdict[SubstituteGroupID];
                                        dtoList.Add(dtos);
                                        substituteGrdict[SubstituteGroupID] = dtoList;
                                    }
                                    else
                                    {
                                        dtoList.Add(dtos);
                                        substituteGrdict.Add(SubstituteGroupID, dtoList);
                                    }
                                }
                                else
                                {
                                    dtos.SubstituteType = null;
                                    dtos.SubstituteGroupID = string.Empty;
                                    materialDetailDTOlist.Add(dtos);
                                }
                            }
                            else
                            {
                                dtos.SubstituteType = null;
                                materialDetailDTOlist.Add(dtos);
                            }
                        }
                    }
                    // The list is rebuilt only when at least one substitute row was seen;
                    // otherwise the original material collection, including its Codes, is left
                    // untouched.
                    if (isUseSubstitute)
                    {
                        // Walks the base list while inserting into it, so Count grows during the
                        // loop. Example: base rows A (primary, group G) and B, where G holds S1
                        // and S2. At i=0, A gets 0000, and S1 and S2 are inserted at indexes 1 and
                        // 2 with Codes 0001 and 0002. B moves to index 3 and later gets 0003.
                        // Deleted rows keep their Code but still take up an index.
                        for (int i = 0; i < materialDetailDTOlist.Count; i++)
                        {
                            if (materialDetailDTOlist[i].Status != DTOStatus.Deleted)
                            {
                                materialDetailDTOlist[i].Code = i.ToString().PadLeft(4, '0');
                                // A primary row whose group has no live substitutes loses its
                                // substitute type and group id.
                                if (materialDetailDTOlist[i].SubstituteType != null && materialDetailDTOlist[i].SubstituteType.Id == "57519")//替代关系类型有两个值，主料/商品替代，主料代表当前物料或替代关系类型为空
                                {
                                    var SubstituteGroupID = materialDetailDTOlist[i].SubstituteGroupID;
                                    if (substituteGrdict.ContainsKey(SubstituteGroupID))
                                    {
                                        var dtolist = substituteGrdict[SubstituteGroupID];
                                        for (int j = 0; j < dtolist.Count; j++)
                                        {
                                            int index = i + j + 1;
                                            dtolist[j].Code = index.ToString().PadLeft(4, '0');
                                            materialDetailDTOlist.Insert(index, dtolist[j]);
                                        }
                                        // Removing the group ensures its rows are inserted only
                                        // once, even if another primary row names the same group.
                                        substituteGrdict.Remove(SubstituteGroupID);//已经插入DTO集合中的删除
                                    }
                                    else
                                    {
                                        materialDetailDTOlist[i].SubstituteType = null;
                                        materialDetailDTOlist[i].SubstituteGroupID = string.Empty;
                                    }
                                }
                            }
                        }
                        // Groups with no matching primary row are appended at the end and keep the
                        // Codes they already had.
                        foreach (var codeListAll in substituteGrdict.Values)//替代料表中没有主料的数据可以不按分组集合在一起的按Code顺序进行排列
                        {
                            materialDetailDTOlist.AddRange(codeListAll);
                        }
                        // Replaces the collection with the rebuilt list. Update calls this just
                        // before Be.Update, so the new order and Codes are what get saved.
                        item.ManufactureOrderMaterialDetails = materialDetailDTOlist;
                    }
                }
            }
        }

        #region 委外线清空MES耦合字段
        /// <summary>
        /// Removes the MrpSourceIds dynamic field from every detail of the order.
        /// </summary>
        void ClearMrpSourceIds(ManufactureOrderDTO dto)
        {
            foreach (var item in dto.ManufactureOrderDetails)
            {
                item.RemoveDynamicFieldValue("MrpSourceIds");
            }
        }
        #endregion

        /// <summary>
        /// Runs one of three check paths, persists through Be.Update, then brings dependent data in
        /// line. It requires the previous state of the order in the "__old_dto__" dynamic field;
        /// oldDTO is used throughout as the old side of each difference.
        /// </summary>
        public override void Update(ManufactureOrderDTO dto)
        {
            ManufactureOrderDTO oldDTO = dto.GetDynamicFieldValue("__old_dto__") as ManufactureOrderDTO;

            //更新引用值
            Ufida.T.MP.BE.SyncReferenceHelper.SyncReferenceProperty(dto, null);
            //设置子表BarCode值
            MPComm.SetBarCodeInfo(dto, "MP05");

            #region 保存/修改
            // IsChanged true marks a save-style edit: the save and modify checks run and oldDTO is
            // flagged too. Otherwise, a manual finish returns early through ManualFinish and skips
            // everything below, and any other update goes through CheckUpdate.
            if (dto.GetFieldValue("IsChanged") != null && (bool)dto.GetFieldValue("IsChanged") == true)
            {
                CheckSave(dto);
                CheckModify(dto);
                oldDTO.IsChanged = true;
            }
            else
            #endregion
            {
                #region 是否手工完工
                if ((dto.GetFieldValue("IsManualFinish") != null && (bool)dto.GetFieldValue("IsManualFinish") == true))
                {
                    CheckisAllowDelete(dto);
                    CheckAllowChangeInventory(dto);
                    ManualFinish(dto, oldDTO);
                    return;
                }
                #endregion

                CheckUpdate(dto);
            }

            #region  设置“IsCalcMRPKey” 领料单的批次号的长度是否超过生成数据
            // Runs only when the dynamic flag reads "true" case-insensitively. One Request is
            // reused, with its "dto" parameter replaced for each non-deleted detail.
            if (dto.DynamicPropertyKeys.Contains("producebatchflag") && dto.GetDynamicFieldValue("producebatchflag").ToString().ToLower() == "true")
            {
                Request request = new Request();
                foreach (var item in dto.ManufactureOrderDetails)
                {
                    if (item.Status != DTOStatus.Deleted)
                    {
                        request.Param["dto"] = item;
                        new SetQuantityProduceBatchProcessor().Execute(request);
                    }
                }
            }
            #endregion

            // Source and trace relations are recomputed from the new and old state before the
            // order is saved.
            UA.MP.ManufactureOrder.SourceAndTraceRelation.RelationProcessorFactory.GetInstance().UpdateSourceAndTraceRelation(dto, oldDTO);

            #region 更新通知当前库存数据
            // The old-state copy is taken before Be.Update and used twice: for BeforeUpdate now,
            // and as the old side of icsc.Update after saving. BeforeUpdate is skipped when the
            // copy has no details.
            ManufactureOrderDTO copyOldDTO = CloneDTOWithoutManualFinish(oldDTO);
            ICurrentStockContext icsc = Ufida.T.EAP.Aop.ServiceFactory.getService() as ICurrentStockContext;
            oldDTO.SetDynamicFieldValue("isneedaudit", this.Be.HasAuditProcess);
            if (copyOldDTO.ManufactureOrderDetails.Count > 0)
            {
                copyOldDTO.SetDynamicFieldValue("isneedaudit", this.Be.HasAuditProcess);
                icsc.BeforeUpdate(copyOldDTO);
            }
            #endregion

            //设置工序完工状态
            SetProductProcessState(dto);
            //设置标识本次是否已开工派工(isStart)
            SetProductDetailStartDispatchingState(dto);

            //单独拿出来处理
            SetProcessDetailNeedAndAutoTransferState(dto);
            //设置报检信息
            SetProcessDetailInspectInfo(dto);

            //设置物料明细、资源明细的已结状态
            SetMaterialAndProcessCloseInfo(dto, oldDTO);

            ReOrderMaterialDetails(dto);
            // Saving happens only after all the Set steps and the reordering, so the saved rows
            // carry their results. The serial-number step that follows works on the saved order.
            Be.Update(dto);

            (Ufida.T.EAP.Aop.ServiceFactory.getService() as ISerialNumber).DoSN(dto);

            // Whole-suit totals are recalculated after saving, for save-style edits and again when
            // the dispatch delete flag is set. Both conditions can hold, in which case the
            // material totals are recalculated twice.
            if (dto.GetFieldValue("IsChanged") != null && (bool)dto.GetFieldValue("IsChanged") == true)
            {
                //成套领料单或者成套报工单更新成套生产订单子表的汇总信息，请放在最后面
                CalcWholeSuitMaterialQuantity(dto);
                CalcWholeSuitTotalReportQuantity(dto);
            }
            if (dto.GetDynamicFieldValue("_DispatchDeleteMaterial_") != null && (bool)(dto.GetDynamicFieldValue("_DispatchDeleteMaterial_")))
            {
                CalcWholeSuitMaterialQuantity(dto);
            }

            #region 更新通知当前库存数据
            // The stock update runs when either the old copy or the new copy has details.
            ManufactureOrderDTO copyNewDTO = CloneDTOWithoutManualFinish(dto);
            dto.SetDynamicFieldValue("isneedaudit", this.Be.HasAuditProcess);
            if (copyOldDTO.ManufactureOrderDetails.Count > 0 || copyNewDTO.ManufactureOrderDetails.Count > 0)
            {
                copyNewDTO.SetDynamicFieldValue("isneedaudit", this.Be.HasAuditProcess);
                icsc.Update(copyOldDTO, copyNewDTO);
            }
            #endregion
            //MRP建议订单更新:
            MrpSuggestVoucherBp mrpSuggestVoucherBp=new MrpSuggestVoucherBp();
            // MRP suggestions receive the live new and old orders with the action name "Update".
            mrpSuggestVoucherBp.UpdateBack(dto,oldDTO,"Update");

            //通知成品意向订单更新已生产：
            ManufactureOrderDTO newDTO = CopyDTOFromRelation(dto, true);
            ManufactureOrderDTO preDto = CopyDTOFromRelation(oldDTO, false);
            IntendSaleOrderBP intendSaleOrderBP = new IntendSaleOrderBP();
            intendSaleOrderBP.UpdateBack(dto, oldDTO, "Update");

            //通知销售订单执行数据更新:
            (ServiceFactory.getService() as ISaleOrderService).UpdateBack(newDTO, preDto, SCMVoucherType.GetVoucherType("MP05"), "Update");

            //删除mip相关记录
            DeleteMipSourceIds(dto, "Update");
        }

        /// <summary>
        /// CheckDelete runs before anything else, so a refused delete leaves stock, serial numbers
        /// and MRP suggestions unchanged.
        /// </summary>
        public override void Delete(ManufactureOrderDTO dto)
        {
            CheckDelete(dto);

            // The stock-context copy is taken before Be.Delete and is sent only when it has
            // details.
            ManufactureOrderDTO cloneDto = CloneDTOWithoutManualFinish(dto);
            dto.SetDynamicFieldValue("isneedaudit", this.Be.HasAuditProcess);
            #region 通知当前库存上下文删除单据
            //避免在商品库存中对已完工的生产订单的明细查找数据异常。
            if (cloneDto.ManufactureOrderDetails.Count > 0)
            {
                ICurrentStockContext icsc = Ufida.T.EAP.Aop.ServiceFactory.getService() as ICurrentStockContext;
                cloneDto.SetDynamicFieldValue("isneedaudit", this.Be.HasAuditProcess);
                icsc.Delete(cloneDto);
            }
            #endregion
            (Ufida.T.EAP.Aop.ServiceFactory.getService() as ISerialNumber).UnDoSN(dto);
            //MRP建议订单更新:
            MrpSuggestVoucherBp mrpSuggestVoucherBp=new MrpSuggestVoucherBp();
            // MRP suggestions are updated before the order is removed, with null as the new side
            // and the deleted order as the old side.
            mrpSuggestVoucherBp.UpdateBack(null,dto,"Delete");
            Be.Delete(dto);

            //通知成品意向订单删除已生产：
            ManufactureOrderDTO newDTO = CopyDTOFromRelation(dto, false);
            IntendSaleOrderBP intendSaleOrderBP = new IntendSaleOrderBP();
            intendSaleOrderBP.UpdateBack(null, dto, "Delete");
            //通知销售订单执行数据更新:
            (ServiceFactory.getService() as ISaleOrderService).UpdateBack(newDTO, null, SCMVoucherType.GetVoucherType("MP05"), "Delete");

            //删除mip相关记录
            DeleteMipSourceIds(dto, "Delete");
        }

        /// <summary>
        /// The base close runs first. Stock and serial numbers are then told about a head copy
        /// holding only the details that are not manually finished; nothing is sent if every detail
        /// is manually finished or there are no details.
        /// </summary>
        public override void Close(ManufactureOrderDTO dto)
        {
            base.Close(dto);
            ManufactureOrderDTO temp = dto.CloneHead() as ManufactureOrderDTO;

            foreach (var item in dto.ManufactureOrderDetails)
            {
                if (!item.IsManualFinish)
                {
                    // The same detail objects are added, not copies.
                    temp.ManufactureOrderDetails.Add(item);
                }
            }

            if (temp.ManufactureOrderDetails.Count > 0)
            {
                ICurrentStockContext icsc = Ufida.T.EAP.Aop.ServiceFactory.getService() as ICurrentStockContext;
                dto.SetDynamicFieldValue("isneedaudit", this.Be.HasAuditProcess);
                icsc.Close(temp);
                (Ufida.T.EAP.Aop.ServiceFactory.getService() as ISerialNumber).MOCloseProccess(true, temp);
            }
        }

        /// <summary>
        /// Mirrors Close, except that CheckCondition with the "MP_OpenFailed" key runs before
        /// base.Open and the serial-number call passes false instead of true.
        /// </summary>
        public override void Open(ManufactureOrderDTO dto)
        {
            CheckCondition(dto, "MP_OpenFailed");

            base.Open(dto);
            ManufactureOrderDTO temp = dto.CloneHead() as ManufactureOrderDTO;

            foreach (var item in dto.ManufactureOrderDetails)
            {
                if (!item.IsManualFinish)
                {
                    temp.ManufactureOrderDetails.Add(item);
                }
            }

            if (temp.ManufactureOrderDetails.Count > 0)
            {
                ICurrentStockContext icsc = Ufida.T.EAP.Aop.ServiceFactory.getService() as ICurrentStockContext;
                dto.SetDynamicFieldValue("isneedaudit", this.Be.HasAuditProcess);
                icsc.Open(temp);
                (Ufida.T.EAP.Aop.ServiceFactory.getService() as ISerialNumber).MOCloseProccess(false, temp);
            }
        }

        /// <summary>
        /// The stock context is told only after Be.Audit returns, with the isneedaudit flag taken
        /// from the entity's audit-process setting.
        /// </summary>
        public override void Audit(ManufactureOrderDTO dto)
        {
            CheckAudit(dto);
            Be.Audit(dto);

            #region 通知当前库存数据
            ICurrentStockContext cs = Ufida.T.EAP.Aop.ServiceFactory.getService() as ICurrentStockContext;
            dto.SetDynamicFieldValue("isneedaudit", this.Be.HasAuditProcess);
            cs.Audit(dto);
            #endregion
        }

        /// <summary>
        /// Before the entity is unaudited, manually finished details are reset to the unfinished
        /// state and closed material rows are reopened. All of these rows are marked Updated.
        /// </summary>
        public override void Unaudit(ManufactureOrderDTO dto)
        {
            CheckUnaudit(dto);

            ManufactureOrderDTO reopenedOrder = dto.CloneHead() as ManufactureOrderDTO;
            // Enum value for code "00" of MPFinishStateEnumType, applied as the reset finish state
            // to each reopened detail and to the header.
            var nofinishState = (Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.EAP.Interface.IEnumService).getEnumValue("MPFinishStateEnumType", "00");
            foreach (var item in dto.ManufactureOrderDetails)
            {
                if (item.IsManualFinish)
                {
                    item.IsManualFinish = false;
                    item.Status=DTOStatus.Updated;
                    item.FinishDate = DateTime.MinValue;
                    item.FinishState = nofinishState;
                    // The header finish state and date are reset whenever any detail was manually
                    // finished.
                    dto.FinishState = nofinishState;
                    dto.FinishDate = DateTime.MinValue;
                    // Cloned after the reset, so the copy already carries the unfinished state.
                    // Its materials are cloned before the loop below reopens them, so the clones
                    // keep their current IsClose values.
                    ManufactureOrderDetailDTO reopenedDetail = item.CloneOnlySelf() as ManufactureOrderDetailDTO;
                    foreach (var mItem in item.ManufactureOrderMaterialDetails)
                    {
                        reopenedDetail.ManufactureOrderMaterialDetails.Add(mItem.CloneOnlySelf() as ManufactureOrderMaterialDetailDTO);
                    }
                    reopenedOrder.ManufactureOrderDetails.Add(reopenedDetail);
                }

                if (item.ManufactureOrderMaterialDetails != null)
                {
                    foreach (var mItem in item.ManufactureOrderMaterialDetails)
                    {
                        if (mItem.IsClose)
                        {
                            mItem.IsClose = false;
                            mItem.Closer = null;
                            mItem.CloseDate = null;
                            mItem.Status = DTOStatus.Updated;
                            //用于审核恢复已完工状态提交保存时，进入ConsumeRule校验规则时放过已经进入处理过的物料
                            mItem.SetDynamicFieldValue("isopenbyunaudit", true);
                        }
                    }
                }
            }

            // Persisted after all the resets above.
            Be.Unaudit(dto);

            #region 通知当前库存数据
            // Details reopened from manual finish are sent to the stock context as an Open, with
            // IsManualFinish set on the copy's head. The general Unaudit notice then follows for
            // the whole order when it has details.
            if (reopenedOrder.ManufactureOrderDetails.Count > 0)
            {
                ICurrentStockContext icsc = Ufida.T.EAP.Aop.ServiceFactory.getService() as ICurrentStockContext;
                dto.SetDynamicFieldValue("isneedaudit", this.Be.HasAuditProcess);
                reopenedOrder.SetFieldValue("IsManualFinish", true);
                icsc.Open(reopenedOrder);
            }

            if (dto.ManufactureOrderDetails.Count > 0)
            {
                ICurrentStockContext cs = Ufida.T.EAP.Aop.ServiceFactory.getService() as ICurrentStockContext;
                dto.SetDynamicFieldValue("isneedaudit", this.Be.HasAuditProcess);
                cs.Unaudit(dto);
            }
            #endregion
        }
    }
}
