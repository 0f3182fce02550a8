/*
 * Handles the update-side operations of a manufacture order and the lookups and conversions built
 * around it. Modify, Finish and UnFinish follow one sequence: load the stored order, sync
 * reference properties onto the incoming DTO, check or update it, mark it Updated, save it with
 * NewDTOPersister, and then pass it to the current-stock context. The lookup methods build OQL
 * strings and either query an entity object directly or hand the condition to a factory selected
 * by voucher type. Conversion methods delegate to converter factories.
 * GetMaterialByProductApplyBom expands BOMs into material details, syncing references in batches
 * before recalculating each detail.
 */
using AjaxPro;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.BAP.BusinessApplication.BusinessVoucher;
using Ufida.T.BAP.BusinessApplication.BusinessVoucher.Print;
using Ufida.T.BAP.BusinessApplication.Entity;
using Ufida.T.BAP.BusinessApplication.SM.AlterMetaData;
using Ufida.T.BAP.BusinessApplication.Voucher;
using Ufida.T.DI.DTO;
using Ufida.T.DI.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Query.Interface;
using Ufida.T.MP.BE;
using Ufida.T.MP.DTO;
using Ufida.T.OM.DTO;
using Ufida.T.OM.Interface;
using Ufida.T.QM.DTO;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Ufida.T.SCM.DTO;
using Ufida.T.SCM.DTO.VTS;
using Ufida.T.SM.DTO;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.SM.VoucherSetting.Interface;
using Ufida.T.ST.DTO;
using Ufida.T.ST.Interface;
using Ufida.T.SW.DTO;
using Ufida.T.UA.MP.ManufactureOrder;
using Ufida.T.UA.MP.ManufactureOrder.Convert;
using Ufida.T.UA.MP.ManufactureOrder.FindRelation;
using Ufida.T.UA.MP.ManufactureOrder.FindSelection;

namespace Ufida.T.MP.BP
{
    using DTO = Ufida.T.EAP.Domains.DTO;
    /// <summary>
    /// ManufactureOrder 业务实体类。
    /// </summary>
    public partial class ManufactureOrderBP : BusinessVoucherBpBase<ManufactureOrder, ManufactureOrderDTO>
    {
        /// <summary>
        /// 返回上次状态的明细数组
        /// </summary>
        /// <param name="detailID"></param>
        /// <param name="detailOldQuantity"></param>
        /// <returns></returns>
        private decimal?[] GetOldDetailQuantity(string detailID, Dictionary<string, decimal?[]> detailOldQuantity)
        {
            // The key is tested before it is indexed, so an ID with no stored snapshot yields null
            // instead of a KeyNotFoundException. Callers must treat null as "no previous
            // quantities". A null ID still throws, because Dictionary rejects null keys.
            if (detailOldQuantity.ContainsKey(detailID))
            {
                return detailOldQuantity[detailID];
            }
            return null;
        }

        /// <summary>
        /// 返回上次状态的材料明细数组
        /// </summary>
        /// <param name="materilID"></param>
        /// <param name="materilDetailOldQuantity"></param>
        /// <returns></returns>
        private decimal?[] GetOldMaterilDetailQuantity(string materilID, Dictionary<string, decimal?[]> materilDetailOldQuantity)
        {
            // Mirrors GetOldDetailQuantity for material details: it returns the stored array for
            // the ID, or null when the ID has never been recorded.
            if (materilDetailOldQuantity.ContainsKey(materilID))
            {
                return materilDetailOldQuantity[materilID];
            }
            return null;
        }

        /// <summary>
        /// 是否存在数量金额以外属性的修改
        /// </summary>
        /// <param name="materialDTO"></param>
        /// <returns></returns>
        private bool HaveModifyPropertyBeyondQuantity(ManufactureOrderMaterialDetailDTO materialDTO)
        {
            // Returns true when ChangedProperty names any of the listed non-quantity fields. A
            // material line whose only changes are to quantities or amounts falls through to
            // false.
            if (materialDTO.ChangedProperty.Contains("InventoryBarCode")
                || materialDTO.ChangedProperty.Contains("IsInvertedMaterial")
                || materialDTO.ChangedProperty.Contains("Batch")
                || materialDTO.ChangedProperty.Contains("Inventory")
                || materialDTO.ChangedProperty.Contains("Warehouse")
                || materialDTO.ChangedProperty.Contains("Unit")
                || materialDTO.ChangedProperty.Contains("Unit2")
                || materialDTO.ChangedProperty.Contains("Process")
                || materialDTO.ChangedProperty.Contains("Warehouse"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 是否存在数量金额以外属性的修改
        /// </summary>
        /// <param name="processDTO"></param>
        /// <returns></returns>
        private bool HaveModifyPropertyBeyondQuantityForProcess(ManufactureOrderProcessDetailDTO processDTO)
        {
            // Process-detail counterpart of HaveModifyPropertyBeyondQuantity. Any change to type,
            // process, staffing, partner or currency counts as a non-quantity change.
            if (processDTO.ChangedProperty.Contains("ProcessingType")
                || processDTO.ChangedProperty.Contains("Process")
                || processDTO.ChangedProperty.Contains("Department")
                || processDTO.ChangedProperty.Contains("Person")
                || processDTO.ChangedProperty.Contains("ProcessTeam")
                || processDTO.ChangedProperty.Contains("Partner")
                || processDTO.ChangedProperty.Contains("OutSourceDepartment")
                || processDTO.ChangedProperty.Contains("OutSourcePerson")
                || processDTO.ChangedProperty.Contains("Currency"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 是否存在数量金额以外属性的修改
        /// </summary>
        /// <param name="detailDTO"></param>
        /// <returns></returns>
        private bool HaveModifyPropertyBeyondQuantityForManufactureOrderDetail(ManufactureOrderDetailDTO detailDTO)
        {
            // Order-detail counterpart. Changes to project, inventory, BOM, warehouse, units,
            // source voucher, sale order code or customer make this return true. Any other
            // property change returns false.
            if (detailDTO.ChangedProperty.Contains("Project")
                || detailDTO.ChangedProperty.Contains("Inventory")
                || detailDTO.ChangedProperty.Contains("Bom")
                || detailDTO.ChangedProperty.Contains("BomExpandType")
                || detailDTO.ChangedProperty.Contains("Warehouse")
                || detailDTO.ChangedProperty.Contains("Unit")
                || detailDTO.ChangedProperty.Contains("Unit2")
                || detailDTO.ChangedProperty.Contains("SourceVoucherType")
                || detailDTO.ChangedProperty.Contains("SourceVoucherCode")
                || detailDTO.ChangedProperty.Contains("SaleOrderCode")
                || detailDTO.ChangedProperty.Contains("Customer"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="dto">实体对象</param>
        public void Modify(ManufactureOrderDTO dto)
        {
            // Rejected before any lookup, because dto.ID is needed to load the stored version.
            if (null == dto)
            {
                throw new ArgumentNullException();
            }

            // Loaded before anything is saved, so oldDTO holds the persisted state. The stock
            // context receives it at the end and can compare it with the new values.
            ManufactureOrderDTO oldDTO = base.FindById(dto.ID);

            // Runs before CheckModify and the save, so both of them work on a dto whose reference
            // properties have been filled from the stored order.
            SyncReferenceHelper.SyncReferenceProperty(dto, oldDTO);

            this.CheckModify(dto);

            // Updated status makes SaveMultilayer treat dto as an existing record to update rather
            // than a new insert.
            dto.Status = DTOStatus.Updated;
            var persister = new NewDTOPersister();
            persister.SaveMultilayer(dto);

            // The stock context is reached only after SaveMultilayer returns. If the check or the
            // save throws, stock is never notified.
            var currentStockContext = ServiceFactory.getService() as ICurrentStockContext;

            currentStockContext.Modify(oldDTO, dto);
        }



        /// <summary>
        /// 完工
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns> 
        public void Finish(ManufactureOrderDTO dto)
        {
            // Loads the stored order. The audit check below reads the stored Auditor, not the
            // value carried in dto.
            ManufactureOrderDTO oldDTO = Be.FindById(dto.ID, false);

            SyncReferenceHelper.SyncReferenceProperty(dto, oldDTO);

            // A null or empty stored auditor aborts with BusinessException MP_UA_00041 before
            // anything is updated or saved.
            if (string.IsNullOrEmpty(oldDTO.Auditor))
            {
                //未审核不允许进行此操作
                throw new BusinessException("MP_UA_00041");
            }
            // Finished-related properties are updated on dto before the status is set and the
            // order is saved, so those values are part of the save.
            this.UpdateFinishedProperty(dto);
            dto.Status = DTOStatus.Updated;
            var persister = new NewDTOPersister();
            persister.SaveMultilayer(dto);
            var currentStockContext = ServiceFactory.getService() as ICurrentStockContext;
            // Set after SaveMultilayer, so this flag is not included in that save. It travels with
            // dto into Close and carries the template's HasAuditProcess value.
            dto.SetDynamicFieldValue("isneedaudit", ((BusinessVoucherTemplate<ManufactureOrderDTO>)Be).HasAuditProcess);
            // Finish ends with Close on the stock context, while UnFinish ends with Open. Apart
            // from that, the two methods run the same steps.
            currentStockContext.Close(dto);
        }

        /// <summary>
        /// 反完工
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns> 
        public void UnFinish(ManufactureOrderDTO dto)
        {
            // Same load, sync and audit gate as Finish. An unaudited order cannot be reopened
            // either.
            ManufactureOrderDTO oldDTO = Be.FindById(dto.ID, false);

            SyncReferenceHelper.SyncReferenceProperty(dto, oldDTO);
            if (string.IsNullOrEmpty(oldDTO.Auditor))
            {
                //未审核不允许进行此操作
                throw new BusinessException("MP_UA_00041");
            }
            this.UpdateFinishedProperty(dto);
            dto.Status = DTOStatus.Updated;
            var persister = new NewDTOPersister();
            persister.SaveMultilayer(dto);
            var currentStockContext = ServiceFactory.getService() as ICurrentStockContext;
            dto.SetDynamicFieldValue("isneedaudit", ((BusinessVoucherTemplate<ManufactureOrderDTO>)Be).HasAuditProcess);
            // Open is the counterpart of Close in Finish, and it is called only after the save
            // succeeds.
            currentStockContext.Open(dto);

        }
        public void ValidateModify(ManufactureOrderDTO dto)
        {
        }

        /// <summary>
        /// 是否被执行
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        private string IsExecuting(ManufactureOrderDTO dto)
        {
            // Returns an empty string when the order may be changed. Otherwise it returns the
            // first blocking reason found. The IsNotExecuting flag is parsed through its string
            // form, so the value "True" short-circuits every check. A missing or unparsable value
            // leaves the flag false.
            bool isNotExecuting = false;
            object isNotExe = dto.GetDynamicFieldValue("IsNotExecuting");
            if (isNotExe != null)
            {
                bool.TryParse(System.Convert.ToString(isNotExe), out isNotExecuting);
            }
            if (isNotExecuting)
            {
                return string.Empty;
            }
            object isAutoDeleteObj = dto.GetDynamicFieldValue("IsAutoDelete");
            // A read-only order is blocked unless the IsAutoDelete dynamic field is set to true.
            if (dto.IsReadOnly)
            {
                if (isAutoDeleteObj == null || (bool)isAutoDeleteObj == false)
                {
                    return "当前单据为只读单据";
                }
            }
            //生产加工单
            foreach (ManufactureOrderDetailDTO detailDTO in dto.ManufactureOrderDetails)
            {
                // Checks run detail by detail, in a fixed order, and return on the first hit. Only
                // one reason is ever reported. For example, a detail with both stock and
                // inspection counts reports only the stock reason.
                if (detailDTO.TotalStockCount > 0)
                {
                    return "已生成产成品入库单";
                }

                if (detailDTO.TotalInspectionCount > 0)
                {
                    return "已生成产品报检单";
                }

                if (detailDTO.TotalPRACount > 0 || detailDTO.HasPRA)
                {
                    return "已进行采购需求分析";
                }

                // A finish date other than DateTime.MinValue means the detail is finished. A
                // manual finish does not block.
                if (detailDTO.FinishDate != DateTime.MinValue && !detailDTO.IsManualFinish)
                {
                    return "已完工";
                }

                if (detailDTO.TotalDispatchingCount > 0)
                {
                    return "已生成工序派工单";
                }

                if (detailDTO.TotalPackBoxQuantity > 0)
                {
                    return "已生成装箱单";
                }

                //材料明细
                foreach (ManufactureOrderMaterialDetailDTO materialDetailDTO in detailDTO.ManufactureOrderMaterialDetails)
                {
                    // Material lines of a detail are checked only after that detail's own counters
                    // have all been zero.
                    if (materialDetailDTO.TotalStockCount > 0)
                    {
                        return "已生成材料出库单";
                    }

                    if (materialDetailDTO.TotalDispatchingCount > 0)
                    {
                        return "已生成工序派工单";
                    }
                }

                //工序明细
                foreach (ManufactureOrderProcessDetailDTO processDetailDTO
                    in detailDTO.ManufactureOrderProcessDetails)
                {
                    // Process lines are checked after the material lines of the same detail,
                    // covering report, dispatch and transfer counts.
                    if (processDetailDTO.TotalReportCount > 0)
                    {
                        return "已生成工序汇报单";
                    }

                    if (processDetailDTO.TotalDispatchingCount > 0)
                    {
                        return "已生成工序派工单";
                    }

                    if (processDetailDTO.TotalTranferCount > 0)
                    {
                        return "已生成工序转移单";
                    }
                }
            }

            // Reached only when no detail, material line or process line had a blocking counter or
            // flag.
            return string.Empty;
        }


        /// <summary>
        /// 取得明细单据
        /// </summary>
        /// <param name="detailId"></param>
        /// <returns></returns>
        public ManufactureOrderDetailDTO FindDetailById(object detailId)
        {
            // Rejects null before it reaches the detail entity lookup.
            if (null == detailId)
            {
                throw new ArgumentNullException();
            }
            return new ManufactureOrderDetail().FindById(detailId) as ManufactureOrderDetailDTO;
        }

        public ManufactureOrderDetailDTO FindDetailByIdOnly(object detailId)
        {
            // StandardLevel 0 is set on the OQL command before searching by ID. The loaded detail
            // is then marked with __ReSyn and passed through SyncReferencePropertyForDetail, so
            // reference properties are filled before it is returned.
            var persister = new NewDTOPersister();
            OqlCommand oql = new OqlCommand();
            oql.StandardLevel = 0;
            var dto = persister.SearchByID(new ManufactureOrderDetailDTO(), detailId, oql) as ManufactureOrderDetailDTO;
            IList<DTO> dtos = new List<DTO>();
            dto.SetDynamicFieldValue("__ReSyn", "true");
            dtos.Add(dto);
            new ManufactureOrderSysncReference().SyncReferencePropertyForDetail(dtos, false);
            return dto;
        }

        /// <summary>
        /// 取得材料单
        /// </summary>
        /// <param name="selectedFields"></param>
        /// <param name="whereOql"></param>
        /// <returns></returns>
        public IList FindMaterialDetailList(string selectedFields, string whereOql)
        {
            // Thin pass-through to the material detail entity. The result is an IList, where
            // FindMaterialDetailTable returns a UFTable.
            return new ManufactureOrderMaterialDetail().FindList(selectedFields, whereOql);
        }

        /// <summary>
        /// 取得材料单
        /// </summary>
        /// <param name="selectedFields"></param>
        /// <param name="whereOql"></param>
        /// <returns></returns>
        public UFTable FindMaterialDetailTable(string selectedFields, string whereOql)
        {
            // Same query inputs as FindMaterialDetailList, but the result comes back as a UFTable.
            return new ManufactureOrderMaterialDetail().FindTable(selectedFields, whereOql);
        }

        /// <summary>
        /// 根据指定材料明细单主键，取得材料明细单
        /// </summary>
        /// <param name="id"></param>
        public ManufactureOrderMaterialDetailDTO FindMaterialDetailById(object id)
        {
            // Rejects null before the entity lookup. The result is cast with as, so an unexpected
            // type comes back as null.
            if (null == id)
            {
                throw new ArgumentNullException();
            }

            var be = new ManufactureOrderMaterialDetail();
            return be.FindById(id) as ManufactureOrderMaterialDetailDTO;
        }

        /// <summary>
        /// 根据工序安排单标识取得生产加工单
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ManufactureOrderDTO FindMPOrderDTOByWorkingProcedureId(object id)
        {
            if (null == id)
            {
                throw new ArgumentNullException();
            }

            // Single quotes in the ID are doubled so the value stays inside the quoted OQL
            // literal. For example, O'1 becomes 'O''1'. Only the first matching order is returned,
            // and null when there is none.
            string whereOql = "ManufactureOrderDTO.ManufactureOrderDetails.ManufactureOrderWorkingProcedureDetails.ID = '"
                              + id.ToString().Replace("'", "''") + "'";
            IList list = base.FindList(string.Empty, whereOql);
            if (list.Count > 0)
            {
                return list[0] as ManufactureOrderDTO;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 根据材料明细单标识取得生产加工单
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ManufactureOrderDTO FindMPOrderDTOByMaterialDetailId(object id)
        {
            if (id == null)
            {
                throw new ArgumentNullException();
            }

            // Same pattern, matched through the material details path. The first hit is returned,
            // or null.
            string whereOql = "ManufactureOrderDTO.ManufactureOrderDetails.ManufactureOrderMaterialDetails.ID = '"
                              + id.ToString().Replace("'", "''") + "'";
            IList list = base.FindList(string.Empty, whereOql);
            if (list.Count > 0)
            {
                return list[0] as ManufactureOrderDTO;
            }
            return null;
        }

        /// <summary>
        /// 根据材料明细单标识取得生产加工单明细
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ManufactureOrderDetailDTO FindMPOrderDetailDTOByMaterialDetailId(object id)
        {
            if (null == id)
            {
                throw new ArgumentNullException();
            }

            // Queries the detail entity instead of the order, so the result is the detail that
            // owns the material line.
            string whereOql = "ManufactureOrderDetailDTO.ManufactureOrderMaterialDetails.ID = '"
                              + id.ToString().Replace("'", "''") + "'";
            IList list = new ManufactureOrderDetail().FindList(string.Empty, whereOql);
            if (list.Count > 0)
            {
                return list[0] as ManufactureOrderDetailDTO;
            }
            return null;
        }

        /// <summary>
        /// 生产加工单，明细转换过滤
        /// </summary>
        /// <param name="selectedFields">选择列</param>
        /// <param name="orderFields">排序列</param>
        /// <param name="relationPosition">转换方向枚举型(最多))</param>
        /// <param name="sourceVoucherType">源单据类型</param>
        /// <param name="sourceVoucherId">源单据标识</param>
        /// <returns></returns> 
        public UFTable FindByRelation(object sourceVoucherId, VoucherTypeDTO sourceVoucherType,
            string selectedFields, string orderFields, int relationPosition)
        {
            DTO entity = null;

            // Chooses which entity type to search by source voucher type code. Codes not listed
            // leave entity null, and it is passed to SearchTable unchanged.
            switch (sourceVoucherType.Code)
            {
                case "SA03":
                case "MP01":
                case "MRP05":
                case "MP2810":
                case "ST1002":
                case "QM10":
                    entity = new ManufactureOrderDetailDTO();
                    break;
                case "MR20":
                case "MR10":
                    entity = new ManufactureOrderProcessDetailDTO();
                    break;
                case "ST1022":
                    entity = new ManufactureOrderMaterialDetailDTO();
                    break;
                default:
                    break;
            }

            // The where clause comes entirely from FindRelationFacade. Only selectedFields and
            // that condition are set on the OQL command.
            string whereOql = FindRelationFacade.GetFindCondition(sourceVoucherId, sourceVoucherType);

            //转换选择
            var be = new NewDTOPersister();
            OqlCommand oql = new OqlCommand();
            oql.SelectOql = selectedFields;
            oql.WhereOql = whereOql;

            return be.SearchTable(entity, oql);
        }

        public UFTable FindByRelation(object sourceVoucherId, VoucherTypeDTO sourceVoucherType,
            string selectedFields, string orderFields, int relationPosition, string relationName)
        {
            DTO entity = null;

            // Only for code SW10 does relationName choose the entity. For any other code, or an
            // unlisted relation name, entity stays null.
            if ("SW10".Equals(sourceVoucherType.Code))
            {
                switch (relationName)
                {
                    case "mp05_AssociationManufactureOrderDetails":
                        entity = new ManufactureOrderDetailDTO();
                        break;
                    case "mp05_AssociationManufactureOrderProcessDetails":
                        entity = new ManufactureOrderProcessDetailDTO();
                        break;
                    case "mp05_AssociationManufactureOrderMaterialDetails":
                        entity = new ManufactureOrderMaterialDetailDTO();
                        break;
                    default:
                        break;
                }
            }

            // relationName is also passed to the facade, so the condition can differ per relation
            // for the same source voucher.
            string whereOql = FindRelationFacade.GetFindCondition(sourceVoucherId, sourceVoucherType, relationName);

            //转换选择
            var be = new NewDTOPersister();
            OqlCommand oql = new OqlCommand();
            oql.SelectOql = selectedFields;
            oql.WhereOql = whereOql;

            return be.SearchTable(entity, oql);
        }


        /// <summary>
        /// 获取查询条件
        /// </summary>
        /// <param name="voucherType"></param>
        /// <param name="dictParam"></param>
        /// <returns></returns>
        public string GetFindCondition(VoucherTypeDTO voucherType, Dictionary<string, object> dictParam)
        {
            // The condition builder is picked per voucher type by FindSelectionFactory, which
            // turns dictParam into an OQL where string.
            return FindSelectionFactory.GetInstance(voucherType).GetFindCondition(dictParam);
        }

        /// <summary>
        /// 获取查询条件，加上数据权限
        /// </summary>
        /// <param name="voucherType"></param>
        /// <param name="dictParam"></param>
        /// <returns></returns>
        public string GetFindCondition(VoucherTypeDTO voucherType, Dictionary<string, object> dictParam, bool hasDataAuth)
        {
            // Without data authority, the result is exactly the plain selection condition.
            if (!hasDataAuth)
            {
                return this.GetFindCondition(voucherType, dictParam);
            }
            //查询过滤
            string whereOql = this.GetFindCondition(voucherType, dictParam);

            //数据权限
            string authWhereOql = OrgnizeSelectionResultFactory.GetInstance(voucherType).GetDataAuthConditionClause();

            // The authority clause is appended only when it is not blank. For example, "A" plus
            // "B" gives "A AND B", while "A" plus "  " stays "A".
            if (authWhereOql.Trim().Length > 0)
            {
                whereOql += " AND " + authWhereOql;
            }
            return whereOql;
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="headFields">表头字段</param>
        /// <param name="bodyFields">表体字段</param>
        /// <param name="voucherType">单据类型</param>
        /// <param name="whereOql">查询条件</param>
        /// <param name="headOrderFields">表头排序字段</param>
        /// <param name="bodyOrderFields">表体排序字段</param>
        /// <param name="dictParam">查询参数集合</param>
        /// <returns></returns>
        public UFTable[] FindForSelection(string headFields, string bodyFields, VoucherTypeDTO voucherType, string whereOql, string headOrderFields, string bodyOrderFields, Dictionary<string, object> dictParam)
        {
            //查询过滤
            string whereOql2 = this.GetFindCondition(voucherType, dictParam);
            // The caller's whereOql is extended with the condition built from dictParam, joined by
            // AND, but only when that condition is not blank.
            if (whereOql2.Trim().Length > 0)
            {
                whereOql = whereOql + " AND " + whereOql2;
            }

            string newWhereOql = whereOql;
            //下转生产加工单支持的对照方式改为“加工通知单”不包含“销售订货单”和“生产计划单”，并发现系统按照该更改后，会出现转换生产加工单错
            if ("SW10".Equals(voucherType.Code))
            {
                // The SW10 rewrite depends on layout. The "Details" style matches the unqualified
                // SourceVoucherType.Code, and any other style matches the path qualified by
                // ManufactureOrderDetail. Only a list written without whitespace inside the
                // parentheses matches.
                if (voucherType.GetDynamicFieldValue("style") != null && voucherType.GetDynamicFieldValue("style").ToString() == "Details")
                {
                    Match sourceVouchereCodeRegex = Regex.Match(newWhereOql, @"SourceVoucherType.Code\s+?in\s+?\((\S+?)\)", RegexOptions.IgnoreCase);
                    if (sourceVouchereCodeRegex.Success)
                    {
                        string content = sourceVouchereCodeRegex.Value;
                        // The matched text is spliced back in after token replacement. For
                        // example, "SourceVoucherType.Code in ('saleOrder','manOrder')" becomes
                        // "ISNULL(SourceVoucherType.Code, '') in ('SA03','')". The empty entry
                        // then matches rows whose source type is null. Only the first occurrence
                        // is rewritten.
                        newWhereOql = newWhereOql.Substring(0, sourceVouchereCodeRegex.Index)
                                        + content.Replace("saleOrder", "SA03").Replace("intendOrder", "MP01").Replace("manOrder", "").Replace("SourceVoucherType.Code", "ISNULL(SourceVoucherType.Code, '')")
                                        + newWhereOql.Substring(sourceVouchereCodeRegex.Index + sourceVouchereCodeRegex.Length);
                    }
                }
                else
                {
                    // Same rewrite as the Details branch, but applied to the qualified
                    // ManufactureOrderDetail.SourceVoucherType.Code path.
                    Match sourceVoucherTypeCode = Regex.Match(newWhereOql, @"ManufactureOrderDetail.SourceVoucherType.Code\s+?in\s+?\((\S+?)\)", RegexOptions.IgnoreCase);
                    if (sourceVoucherTypeCode.Success)
                    {
                        string content = sourceVoucherTypeCode.Value;
                        newWhereOql = newWhereOql.Substring(0, sourceVoucherTypeCode.Index)
                                        + content.Replace("saleOrder", "SA03").Replace("intendOrder", "MP01").Replace("manOrder", "").Replace("ManufactureOrderDetail.SourceVoucherType.Code", "ISNULL(ManufactureOrderDetail.SourceVoucherType.Code, '')")
                                        + newWhereOql.Substring(sourceVoucherTypeCode.Index + sourceVoucherTypeCode.Length);
                    }
                }

            }
            //查询
            return OrgnizeSelectionResultFactory.GetInstance(voucherType).FindForSelection(newWhereOql, headFields, bodyFields, headOrderFields, bodyOrderFields, dictParam);
        }

        /// <summary>
        /// 根据源单据标识（不包括源单据类型为空）取得生产加工单数据集。
        /// </summary>
        /// <param name="sourceVoucherType"></param>
        /// <param name="sourceVoucherId"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public ManufactureOrderDTO ConvertFromSourceVoucherId(VoucherTypeDTO sourceVoucherType, object sourceVoucherId, Dictionary<string, object> parameters)
        {
            // The converter is chosen by source voucher type, and all arguments are forwarded to
            // it unchanged.
            return ManufactureOrderConvertFactory.GetInstance(sourceVoucherType).ConvertFromSourceVoucherId(sourceVoucherType, sourceVoucherId, parameters);
        }

        public IList<ManufactureOrderDTO> ConvertFromSourceVoucherId(RDRecordDTO rDRecord, Dictionary<string, object> parameters)
        {
            // Uses a fixed converter for RD records and may return several orders for one record.
            return new MaterialRDRecordToManufactureOrder().ConvertToManufactureOrder(rDRecord, parameters);
        }
        /// <summary>
        /// 异步的时候需要传入聚合转换后的单据
        /// </summary>
        public List<ManufactureOrderDTO> ConvertFromSourceVoucherId(ProcessDispatchDTO processDispatch, Dictionary<string, object> parameters)
        {
            // Uses a fixed converter for process dispatch material details and returns a List of
            // orders.
            return new ProcessDispatchMaterialDetailToManufactureOrder().ConvertToManufactureOrder(processDispatch, parameters);
        }

        /// <summary>
        /// 转换，根据源单据标志及源单据明细标识集合来转生产加工单
        /// </summary>
        /// <param name="previousDTO"></param>
        /// <param name="sourceVoucherType"></param>
        /// <param name="sourceDetailIds"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public ManufactureOrderDTO ConvertFromSourceVoucherDetailIds(ManufactureOrderDTO previousDTO, VoucherTypeDTO sourceVoucherType, IList<object> sourceDetailIds, Dictionary<string, object> parameters)
        {
            // previousDTO is passed through so the chosen converter can build on an order that is
            // already being edited.
            return ManufactureOrderConvertFactory.GetInstance(sourceVoucherType).ConvertFromSourceVoucherDetailIds(previousDTO, sourceVoucherType, sourceDetailIds, parameters);
        }

        /// <summary>
        /// 产品资料表转生成生产加工单
        /// </summary>
        /// <param name="sourceVoucherDetailDTOs"></param>
        /// <param name="parameters"></param>
        /// <param name="sourceVoucherType"></param>
        /// <returns></returns>
        public UFTable GenerateFromProduceTool(IList<DTO> sourceVoucherDetailDTOs, Dictionary<string, object> parameters, VoucherTypeDTO sourceVoucherType)
        {
            //获取生产加工单DTO
            IList<ManufactureOrderDTO> dtoList = ManufactureOrderConvertFactory.GetInstance(sourceVoucherType).ConvertFromSourceDetailDTOList(sourceVoucherDetailDTOs, parameters);

            //查询
            UFTable table = new UFTable();
            // The result table holds one row per created order. Columns are added by name and
            // default to string type.
            DataTable resultTable = new DataTable();
            DataColumnCollection cs = resultTable.Columns;
            cs.Add("VoucherType");
            cs.Add("VoucherDate");
            cs.Add("VoucherCode");
            cs.Add("Department");
            cs.Add("Partner");
            cs.Add("VoucherID");
            // The order voucher type is looked up only for its display name. If it is missing, the
            // method throws before any converted order is created.
            IList voucherTypes = (ServiceFactory.getService() as IVoucherTypeService).FindList("code='MP05'");
            if (voucherTypes == null || voucherTypes.Count == 0)
            {
                throw new BusinessException("无生产加工单单据类型！");
            }
            VoucherTypeDTO mfoVoucherType = voucherTypes[0] as VoucherTypeDTO;
            // Each converted order is persisted through Create before its row is added, so the ID
            // and code in the row come from the order after Create.
            foreach (ManufactureOrderDTO item in dtoList)
            {
                //持久化
                this.Create(item);

                DataRow each = resultTable.NewRow();
                each["VoucherType"] = mfoVoucherType.Name;
                each["VoucherDate"] = item.VoucherDate;
                each["VoucherCode"] = item.Code;
                each["Department"] = item.Department;
                each["VoucherID"] = item.ID;
                resultTable.Rows.Add(each);
            }
            // The DataTable is wrapped in a new UFTable and returned.
            table.DataTable = resultTable;
            return table;
        }
        /// <summary>
        /// 根据产品申请件bom拆分物料信息
        /// </summary>
        /// <param name="detailDTOs"></param>
        public void GetMaterialByProductApplyBom(IList<ManufactureOrderDetailDTO> detailDTOs)
        {
            // Only details that have both Idbom and BomExpandType contribute. GetBOM fills dictDTO
            // through ref, and that dictionary is later reused when building material details.
            Dictionary<object, object> dictDTO = new Dictionary<object, object>();
            foreach (ManufactureOrderDetailDTO item in detailDTOs)
            {
                if (item.Idbom != null && item.BomExpandType != null)
                {
                    GetBOM(item, ref dictDTO);
                }
            }

            IList<DTO> dtos = new List<DTO>();
            // Every BOM child is marked with __ReSyn and collected, so inventory and unit
            // references can be synced in one batch instead of per detail.
            foreach (BOMDTO item in dictDTO.Values)
            {
                foreach (BOMChildDTO dto in item.BOMChildDTOs)
                {
                    dto.SetDynamicFieldValue("__ReSyn", "true");
                    dtos.Add(dto);
                }
            }

            MPComm.SyncReferencePropertiesForInventory(dtos);

            string properties = "Unit,Unit2";
            // Unit and Unit2 are filled from the Idunit and Idunit2 keys on each BOM child. The
            // fields read for those units come from the MP_UnitDefault select-field setting.
            string dependProperties = SelectFieldHelper.GetSelectField("MP_UnitDefault");
            AbstractSyncReference syncReference = new AbstractSyncReference();
            syncReference.SyncReferenceProperty(dtos, new Ufida.T.AA.DTO.UnitDTO(), "Idunit,Idunit2", properties, dependProperties);

            // The ST setting CalculateTypeOfDrawMaterial is read once and passed to every detail's
            // BOM-to-material conversion.
            string configProperty = MetaDataProcessor.GetProperty ("ST", "CalculateTypeOfDrawMaterial");

            foreach (ManufactureOrderDetailDTO item in detailDTOs)
            {
                IList<ManufactureOrderMaterialDetailDTO> list = GetManufactureOrderMaterialDetailDTOsFromBom(item, configProperty, ref dictDTO);
                // The material list is replaced only when the BOM produced at least one line.
                // Otherwise the detail keeps its existing material details.
                if (list != null && list.Count > 0)
                {
                    item.ManufactureOrderMaterialDetails = list;
                }
            }

            // A bare order DTO wraps the details so SyncReferenceHelper, which works on an order,
            // can sync them. Null is passed as the old order.
            ManufactureOrderDTO wrapperDTO = new ManufactureOrderDTO();
            wrapperDTO.ManufactureOrderDetails = detailDTOs;
            foreach (ManufactureOrderDetailDTO item in wrapperDTO.ManufactureOrderDetails)
            {
                foreach (ManufactureOrderMaterialDetailDTO matDTO in item.ManufactureOrderMaterialDetails)
                {
                    // Every material line, including lines built from the BOM, is marked with
                    // __ReSyn before the wrapper is synced.
                    matDTO.SetDynamicFieldValue("__ReSyn", "true");
                }
            }

            SyncReferenceHelper.SyncReferenceProperty(wrapperDTO, null);
            foreach (ManufactureOrderDetailDTO item in wrapperDTO.ManufactureOrderDetails)
            {
                // VoucherCaculate runs per detail only after all reference syncing, so its
                // calculation sees the filled references.
                VoucherCaculate(item);
            }
        }
    }
}
