/*
 * Covers follow-up work for manufacture reports: checking batch-based quality tracing on linked
 * order lines, creating or deleting downstream vouchers when a quality inspection is audited,
 * unaudited or deleted, and writing report and team detail data back. It also builds selection and
 * relation queries, converts source vouchers into reports, and fills a report detail's blank
 * fields from its work center. AutoGenerateForEndProcess gathers report detail ids from both
 * inspection DTOs, then queries the finish-process details that qualify. It reloads each affected
 * report with only those lines, blocks audit for serial-numbered lines that have unqualified
 * quantity, and then calls AutoCreateVoucher or AutoDeleteVoucher on each report. UpdateBackList
 * persists each report header and then its details through UpdateBackDetails, which in turn writes
 * each detail's team rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ufida.T.EAP.Domains;
using Ufida.T.MP.BE;
using Ufida.T.MP.DTO;
using Ufida.T.SM.VoucherSetting.DTO;

using Ufida.T.DI.Base.DTO.Dynamic;
using Ufida.T.EAP.Data;
using Ufida.T.QM.DTO;
using Ufida.T.MP.Interface;
using Ufida.T.SM.Interface;
using Ufida.T.QM.Interface;
using Ufida.T.SCM.DTO;
using Ufida.T.SCM.Interface;
using Ufida.T.SW.DTO;
using Ufida.T.SW.Interface;

using Ufida.T.EAP.ErrorInfo;
using Ufida.T.GeneratedBillManager.MP.ManufactureReport;
using Ufida.T.SM.Base.DTO;
using Ufida.T.SM.Interface.VoucherSetting;
using Ufida.T.SCM.Base.Enums;
using Ufida.T.UA.MP.ManufactureReport.FindSelection;
using Ufida.T.EAP.Aop.Util;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.GeneratedBillManager.SM.VoucherSetting;
using Ufida.T.OM.Interface;
using Ufida.T.OM.DTO;
using Ufida.T.OVM.Base;
using Ufida.T.UA.MP.ManufactureReport.FindRelation;
using Ufida.T.UA.MP.ManufactureReport.UpdateBack;
using Ufida.T.UA.MP.ManufactureReport.Convert;
using Ufida.T.SCM.Base;
using Ufida.T.SM.Base.Enums;
namespace Ufida.T.MP.BP
{
    public partial class ManufactureReportBP : Ufida.T.BAP.BusinessApplication.BusinessVoucher.BusinessVoucherBpBase<Ufida.T.MP.BE.ManufactureReport, Ufida.T.MP.DTO.ManufactureReportDTO>
    {
        /// <summary>
        /// 处理生产订单单据号是否与批号相等的情况
        /// </summary>
        /// <param name="dto"></param>
        private void CheckManufactureOrderProductQualityTraceInfo(ManufactureReportDTO dto)
        {
            //【质量追溯参数检查】开关未开启 == 直接退出
            if (!SCMOption.QT())
            {
                // The quality-trace option is off, so no batch check runs and the report is
                // accepted as it is.
                return;
            }

            // Collects the distinct order detail ids of the report lines as strings and joins them
            // with commas into an IN list. For example, lines pointing at order details 5, 5 and 7
            // give "Id IN (5,7)".
            var orderIds = dto.ManufactureReportDetails.Where(p => p.ManufactureOrderDetailId != null).Select(p => p.ManufactureOrderDetailId.ToString()).Distinct().ToList();
            // None of the report lines is linked to an order line, so there is nothing to check
            // against.
            if (orderIds.Count == 0)
            {
                return;
            }
            // Loads only the fields the check and the error message need: inventory code, the
            // trace flag, the trace method id and the batch.
            var orderDetailDTOs = manufactureOrderService.FindDetailList(@"Id,Code,Inventory.Code,IsNeedQualityTrace,QualityTraceMethod.Id,Batch", @" Id IN (" + string.Join(",", orderIds) + ")").Cast<ManufactureOrderDetailDTO>().ToList();
            // Also covers a query that matched none of the ids, which leaves nothing to check.
            if (orderDetailDTOs == null || orderDetailDTOs.Count == 0)
            {
                return;
            }
            // Keeps only the order lines that require tracing, trace by batch, and still have a
            // blank batch. Only these lines make the report invalid.
            var checkDTOList = orderDetailDTOs.Where(p => p.IsNeedQualityTrace && p.QualityTraceMethod.Id == SCMEnum.QTStyle.Batch.Id && string.IsNullOrWhiteSpace(p.Batch)).ToList();
            if (checkDTOList == null || checkDTOList.Count == 0)
            {
                return;
            }

            // Three lists collect the error message parts: report row numbers, process codes and
            // inventory codes.
            List<int> rowList = new List<int>();
            List<string> inventoryNames = new List<string>();
            List<string> processNames = new List<string>();
            foreach (var orderDetailDTO in checkDTOList)
            {
                string inventoryCode = orderDetailDTO.Inventory.Code;
                // Matches report lines to the order line by comparing the ids as strings, so two
                // boxed ids of different numeric types still match.
                var reportDetailDTOs = dto.ManufactureReportDetails.Where(p => p.ManufactureOrderDetailId != null && p.ManufactureOrderDetailId.ToString() == orderDetailDTO.ID.ToString()).ToList();
                var reportProcessNames = reportDetailDTOs.Select(p => p.Process.Code).ToList();
                inventoryNames.Add(inventoryCode); processNames.AddRange(reportProcessNames);
                // Row numbers shown to the user are the report line Code parsed as an integer plus
                // one. Codes "0" and "2" become rows 1 and 3. A Code that is not numeric makes
                // Convert.ToInt32 throw a FormatException.
                rowList.AddRange(reportDetailDTOs.Select(p => Convert.ToInt32(p.Code) + 1));
            }
            if (inventoryNames.Count > 0)
            {
                // Only the row numbers are sorted. The process and inventory lists stay in the
                // order of the loop.
                rowList.Sort();
                string fMsgVariables = @"行：[" + string.Join(",", rowList) + @"]，工序：[" + string.Join(",", processNames) + @"]所属产品：[" + string.Join(",", inventoryNames) + @"]设置了按批号进行质量追溯，请先在加工单中维护产品批号后再做汇报！";
                // Aborts with error code MP_Error_0001 and the built text as its message variable,
                // so the report cannot be saved until the order lines have batches.
                throw new BusinessException("MP_Error_0001", fMsgVariables);
            }
        }
        /// <summary>
        /// Loads one report detail through a new detail entity. A null id throws
        /// ArgumentNullException before any lookup is made.
        /// </summary>
        public ManufactureReportDetailDTO FindDetailById(object detailId)
        {
            if (detailId == null)
            {
                throw new ArgumentNullException();
            }
            return new Ufida.T.MP.BE.ManufactureReportDetail().FindById(detailId);
        }

        /// <summary>
        /// Loads one team detail row by id and rejects a null id up front, in the same way as
        /// FindDetailById.
        /// </summary>
        public ManufactureReportTeamDetailDTO FindDetaiManufactureReportTeamDetailDTOId(object id)
        {
            if (id == null)
            {
                throw new ArgumentNullException();
            }
            ManufactureReportTeamDetail detailBE = new Ufida.T.MP.BE.ManufactureReportTeamDetail();
            return detailBE.FindById(id);
        }

        /// <summary>
        /// Passes the field list and the OQL condition straight to the team detail entity and
        /// returns its list unchanged.
        /// </summary>
        public System.Collections.IList FindTeamList(string selectedFields, string whereOql)
        {
            Ufida.T.MP.BE.ManufactureReportTeamDetail detailDTOBP = new Ufida.T.MP.BE.ManufactureReportTeamDetail();
            return detailDTOBP.FindList(selectedFields, whereOql);
        }

        #region 更新时数据回写接口

        /// <summary>
        /// Write-back on update is handled by UpdateBackFacade, which receives the new DTO, the old
        /// DTO and the operation type.
        /// </summary>
        public void UpdateBack(Ufida.T.EAP.Domains.DTO newDto, Ufida.T.EAP.Domains.DTO oldDto, VoucherTypeDTO voucherTypeDTO, string operationType)
        {
            UpdateBackFacade.UpdateBack(newDto, oldDto, operationType);
        }

        public void AutoGenerateForEndProcess(Ufida.T.EAP.Domains.DTO newDto, Ufida.T.EAP.Domains.DTO oldDto, string operationType)
        {

            // 1、收集检验单上涉及的汇报单的ID
            HashSet<string> processDetailIds = new HashSet<string>();

            // 2、搜集需要更新的汇报单DTO
            HashSet<string> manufactureReportIds = new HashSet<string>();
            // Holds the reloaded reports, each trimmed to the lines referenced by the inspection.
            // These reports drive voucher creation or deletion.
            IList<ManufactureReportDTO> dtos = new List<ManufactureReportDTO>();

            // newDto is cast to QualityInspectDTO, so any other DTO type throws
            // InvalidCastException. Only non-empty report detail ids are collected.
            if (newDto != null)
            {
                foreach (QualityInspectDetailDTO detail in ((QualityInspectDTO)newDto).QualityInspectDetails)
                {
                    Object value = detail.ManufactureReportDetailId;
                    if ((value != null) && (!string.IsNullOrEmpty(value.ToString())))
                    {
                        if (!processDetailIds.Contains(value.ToString()))
                        {
                            processDetailIds.Add(value.ToString());
                        }
                    }
                }
            }

            // Ids from the old inspection are merged into the same set, so a report detail that
            // only the previous state referenced is still processed.
            if (oldDto != null)
            {
                foreach (QualityInspectDetailDTO detail in ((QualityInspectDTO)oldDto).QualityInspectDetails)
                {
                    Object value = detail.ManufactureReportDetailId;
                    if ((value != null) && (!string.IsNullOrEmpty(value.ToString())))
                    {
                        if (!processDetailIds.Contains(value.ToString()))
                        {
                            processDetailIds.Add(value.ToString());
                        }
                    }
                }
            }


            // The query runs only when at least one report detail id was found. Otherwise
            // manufactureReportIds stays empty and nothing is generated.
            if (processDetailIds.Count > 0)
            {
                StringBuilder fWhereOql = new StringBuilder();
                // For ids {"11","12"} on Audit, the condition becomes "id IN(11,12) and
                // IsFinishProcess = 1 and IsProcessQualityInspectionFinished = 1 and
                // ManufactureReport.IsAutoGenerateRecieveVoucher = 1".
                fWhereOql.Append("id IN(" + string.Join(",", processDetailIds) + ")");

                // 完工工序
                fWhereOql.Append(" and IsFinishProcess = 1");


                // Audit and UnAudit both add the inspection-finished filter. Any other operation
                // type, such as Delete, matches finish-process lines whether or not their
                // inspection is finished.
                switch (operationType)
                {
                    case "Audit":
                        fWhereOql.Append(" and IsProcessQualityInspectionFinished = 1");
                        break;

                    case "UnAudit":
                        fWhereOql.Append(" and IsProcessQualityInspectionFinished = 1");
                        break;
                }
                // Limits the result to lines of reports that are flagged for automatic
                // receive-voucher generation.
                fWhereOql.Append(" and ManufactureReport.IsAutoGenerateRecieveVoucher = 1");

                // Only the header id of each matching detail is selected, because the full report
                // is reloaded below.
                System.Collections.IList details = this.FindDetailList(@"IdManufactureReportDTO", fWhereOql.ToString());
                if (details.Count > 0)
                {
                    foreach (ManufactureReportDetailDTO detail in details)
                    {
                        Object value = detail.IdmanufactureReportDTO;
                        if ((value != null) && (!string.IsNullOrEmpty(value.ToString())))
                        {
                            // The HashSet removes duplicates, so a report with several matching
                            // lines is loaded and processed only once.
                            manufactureReportIds.Add(value.ToString());
                        }
                    }
                }
            }

            if (manufactureReportIds.Count > 0)
            {
                foreach (string manufactureReportId in manufactureReportIds)
                {
                    // Reloads the whole report by id, and
                    // SyncReferenceHelper.SyncReferenceProperty is called on the full DTO before
                    // its lines are filtered.
                    ManufactureReportDTO dto = this.FindById(manufactureReportId);
                    SyncReferenceHelper.SyncReferenceProperty(dto, null);
                    for (int i = (dto.ManufactureReportDetails.Count - 1); i >= 0; i--)
                    {
                        string id = dto.ManufactureReportDetails[i].ID.ToString();
                        if (!processDetailIds.Contains(id))
                        {
                            dto.ManufactureReportDetails.RemoveAt(i);
                        }
                    }
                    dtos.Add(dto);
                }
            }

            // 需要根据汇报单生成单据
            if (operationType == "Audit" && SCMOption.IsSerialNumberManage)
            {
                // 存在不合格数量大于0的 && 序列号不为空 序列号需要生成Error信息并回退/审核
                SortedDictionary<string, List<ManufactureReportDetailDTO>> manufactureReportDic = new SortedDictionary<string, List<ManufactureReportDetailDTO>>();
                // Walks backwards so that dtos.RemoveAt(i) is safe. A report with any line that
                // has serial numbers and a nonzero unqualified quantity is recorded under its code
                // and removed from the list. A duplicate report code would make
                // SortedDictionary.Add throw ArgumentException.
                for (int i = dtos.Count - 1; i >= 0; i--)
                {
                    ManufactureReportDTO dtoOne = dtos[i];
                    // GetValueOrDefault treats a null unqualified quantity as zero, so such lines
                    // do not block the audit.
                    List<ManufactureReportDetailDTO> collection = dtoOne.ManufactureReportDetails.Where(p => !string.IsNullOrWhiteSpace(p.SerialNumbers) && p.UnQualifiedQuantity.GetValueOrDefault() != 0).ToList();
                    if (collection.Count > 0)
                    {
                        manufactureReportDic.Add(dtoOne.Code, collection);
                        dtos.RemoveAt(i);// 移除已经提示的部分
                    }
                }
                if (manufactureReportDic.Count > 0)
                {
                    // The exception carries two variables: the report codes in key order joined by
                    // ";", and for each report its process names joined by "," with the groups
                    // joined by ";". Reports B(P3) and A(P1,P2) give "A;B" and "P1,P2;P3".
                    BusinessException businessException = new BusinessException("MP_ManufactureReport_BatchCheckSerialNumberAndUnQualifiedQuantity");
                    IList<String> variables = new List<String>();
                    businessException.Variables = variables;
                    variables.Add(string.Join(";", manufactureReportDic.Keys));

                    List<string> processNames = new List<string>();
                    foreach (var item in manufactureReportDic.Keys)
                    {
                        var collection = manufactureReportDic[item];

                        processNames.Add(string.Join(",", collection.Select(p => p.Process.Name)));
                    }
                    variables.Add(string.Join(";", processNames));

                    throw businessException;
                }
            }


            // Each remaining report is flagged with __AutoGenerateForEndProcess__ before its
            // vouchers are generated or removed.
            if (dtos.Count > 0)
            {
                foreach (ManufactureReportDTO dtoOne in dtos)
                {
                    //记录该标识
                    dtoOne.SetDynamicFieldValue("__AutoGenerateForEndProcess__", true);
                    // Audit creates vouchers. UnAudit and Delete both delete them. Any other
                    // operation type only sets the flag.
                    switch (operationType)
                    {
                        case "Audit":
                            this.AutoCreateVoucher(dtoOne);
                            break;
                        case "UnAudit":
                            this.AutoDeleteVoucher(dtoOne);
                            break;
                        case "Delete":
                            this.AutoDeleteVoucher(dtoOne);
                            break;
                    }
                }
                if (operationType == "Audit")
                {
                    // Return messages are produced only for Audit, using the inspection DTO and
                    // the reports that were actually processed.
                    SetReturnMessageForManufactureReportDTOList(newDto, dtos);
                }
            }
        }

        /// <summary>
        /// Returns the first DTO when it is not null, otherwise the second. The result is null only
        /// when both are null.
        /// </summary>
        private ManufactureReportDTO GetNotNullDTO(ManufactureReportDTO dto1, ManufactureReportDTO dto2)
        {
            return dto1 != null ? dto1 : dto2;
        }

        #region 应用云端加工单汇报数据接口

        /// <summary>
        /// Reads the report's previous state from the "__old_dto__" dynamic field. The "as" cast
        /// yields null when that field is missing or holds another type. Both states then go to the
        /// order, outsource order and process dispatch services, in that order.
        /// </summary>
        private void UpdateBackByManufactureReport(ManufactureReportDTO dto, string operationType)
        {
            ManufactureReportDTO oldDto = dto.GetDynamicFieldValue("__old_dto__") as ManufactureReportDTO;
            var notNullDTO = GetNotNullDTO(dto, oldDto);
            manufactureOrderService.UpdateBack(dto, oldDto, operationType);
            outSourceOrderService.UpdateBack(dto, oldDto, operationType);
            processDispatchService.UpdateBack(dto, oldDto, operationType);
        }
        #endregion

        #region 更新汇报明细
        /// <summary>
        /// 让指定的汇报细单得以更新
        /// </summary>
        /// <param name="detailDTO">汇报细单</param>
        public void UpdateDetail(ManufactureReportDetailDTO detailDTO)
        {
            // Writes one report detail through a new detail entity.
            ManufactureReportDetail detailBE = new Ufida.T.MP.BE.ManufactureReportDetail();
            detailBE.Update(detailDTO);
        }
        #endregion

        #region 更新当前汇报单
        /// <summary>
        /// 更新当前汇报单
        /// </summary>
        /// <param name="detailDTOs"></param>
        public void UpdateBackDetails(IList<ManufactureReportDetailDTO> detailDTOs)
        {
            // Writes all details in one UpdateBackList call, then writes each detail's team rows.
            // Every detail needs a non-null ManufactureReportTeamDetails list, because foreach
            // over null throws NullReferenceException.
            ManufactureReportDetail detailBE = new Ufida.T.MP.BE.ManufactureReportDetail();
            detailBE.UpdateBackList(detailDTOs);
            foreach (ManufactureReportDetailDTO detailDTO in detailDTOs)
            {
                UpdateBackTeamDetails(detailDTO.ManufactureReportTeamDetails);
            }
        }

        /// <summary>
        /// One persister serves the whole batch. Each header is marked UnModified before
        /// persister.Update, and its details and team rows are written after the header.
        /// </summary>
        public void UpdateBackList(IList<ManufactureReportDTO> dtos)
        {
            NewDTOPersister persister = new NewDTOPersister();
            foreach (ManufactureReportDTO dto in dtos)
            {
                //此时人工就不用再改
                dto.Status = DTOStatus.UnModified;
                dto.IdsourceVoucherType = dto.IdsourceVoucherType;
                persister.Update(dto);
                UpdateBackDetails(dto.ManufactureReportDetails);
            }
        }


        #endregion

        #region 更新汇报班组明细

        /// <summary>
        /// 保存班组明细的回写
        /// </summary>
        /// <param name="teamDetailDTOs"></param>
        public void UpdateBackTeamDetails(IList<ManufactureReportTeamDetailDTO> teamDetailDTOs)
        {
            // A single team detail entity instance is reused to update every row in the list.
            ManufactureReportTeamDetail detailBP = new ManufactureReportTeamDetail();
            foreach (ManufactureReportTeamDetailDTO detail in teamDetailDTOs)
            {
                detailBP.Update(detail);
            }
        }

        #endregion

        #endregion

        #region 查询相关
        /// <summary>
        /// The find-selection strategy is chosen by voucher type, and that strategy turns dictParam
        /// into an OQL condition.
        /// </summary>
        public string GetFindCondition(VoucherTypeDTO voucherType, Dictionary<string, object> dictParam)
        {
            IFindSelection findSelection = FindSelectionFactory.GetInstance(voucherType);
            return findSelection.GetFindCondition(dictParam);
        }

        public UFTable[] FindForSelection(string headFields, string bodyFields, VoucherTypeDTO voucherType,
           string whereOql, string headOrderFields, string bodyOrderFields, Dictionary<string, object> dictParam)
        {
            // The extra condition is ANDed on only when it is not blank. whereOql "A" with
            // condition "B" becomes "A AND B".
            string fCondition = this.GetFindCondition(voucherType, dictParam);

            if (fCondition.Trim().Length > 0)
            {
                whereOql = whereOql + " AND " + fCondition;
            }

            // The voucher type also selects the component that runs the query and shapes the head
            // and body tables.
            IOrgnizeSelectionResult orgnizeSelectionResult = OrgnizeSelectionResultFactory.GetInstance(voucherType);
            return orgnizeSelectionResult.FindForSelection(whereOql, headFields, bodyFields, headOrderFields, bodyOrderFields, dictParam);
        }
        /// <summary>
        /// Builds the relation condition from the source voucher, wraps it with detail
        /// data-permission SQL for the "MR"/"MR10" codes, and searches report details. The empty
        /// DTO instance only tells SearchTable which type to query.
        /// </summary>
        public UFTable FindByRelation(object sourceVoucherId, VoucherTypeDTO sourceVoucherType,
                  string selectedFields, string orderFields, int relationPosition)
        {
            //获取操作表实体数据的DTO类型
            ManufactureReportDetailDTO dto = new ManufactureReportDetailDTO();

            string fCondition =
             FindRelationFacade.GetFindCondition(sourceVoucherId, sourceVoucherType);
            fCondition = SCMAuthBP.GetVoucherDetailAuthSql(fCondition, "MR", "MR10");
            //操作大模型方法
            NewDTOPersister persister = new NewDTOPersister();
            //如果要查询符合某条件的实体数据，则可以用OqlCommand
            //为OqlCommand设定查询语句
            OqlCommand command = new OqlCommand();
            //SelectOql用于设定只查询当前DTO类型中的某些属性。如果要查询全属性，可以赋null值
            command.SelectOql = selectedFields;
            //WhereOql用来设定查询时的条件
            command.WhereOql = fCondition;
            return persister.SearchTable(dto, command);

        }
        #endregion


        #region 根据源单行生成目标单
        /// <summary>
        /// 根据源单行生成目标单
        /// </summary>
        /// <param name="previousDTO"></param>
        /// <param name="sourceVoucherType"></param>
        /// <param name="sourceDetailIds"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public ManufactureReportDTO ConvertFromSourceVoucherDetailIds(ManufactureReportDTO previousDTO,
            VoucherTypeDTO sourceVoucherType, IList<object> sourceDetailIds, Dictionary<string, object> parameters)
        {
            // InitOldDTO is applied to previousDTO before conversion, and the converter for the
            // source voucher type then receives that same instance.
            InitOldDTO(previousDTO);

            IManufactureReportConvert convert = ManufactureReportConvertFactory.GetInstance(sourceVoucherType);
            return convert.ConvertFromSourceVoucherDetailIds(previousDTO, sourceVoucherType, sourceDetailIds, parameters);
        }

        /// <summary>
        /// 根据源单Id生成目标单
        /// </summary>
        /// <param name="sourceVoucherType"></param>
        /// <param name="sourceVoucherId"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public ManufactureReportDTO ConvertFromSourceVoucherId(VoucherTypeDTO sourceVoucherType, Object sourceVoucherId,
                      Dictionary<string, object> parameters)
        {
            // There is no previous report here, so the converter for the source type builds the
            // report from the source voucher id alone.
            IManufactureReportConvert convert = ManufactureReportConvertFactory.GetInstance(sourceVoucherType);
            return convert.ConvertFromSourceVoucherId(sourceVoucherType, sourceVoucherId, parameters);
        }
        #endregion

        #region 生产订单数据带出
        /// <summary>
        /// 数据带出
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public string GetWorkCenterRelationProperty(ManufactureReportDetailDTO dto)
        {
            // Serves as the distribution rate of the single-person team row created in the person
            // branch below.
            int splitQty = 1;
            // A null detail or a null work center returns null instead of a field list, which
            // signals that nothing was filled.
            if (dto == null)
            {
                return null;
            }
            if (dto.WorkCenter == null)
            {
                return null;
            }
            //工作中心--部分带出
            string selectOql = "ID,Code,IdWorkCenter,WorkCenter";
            // A blank workshop is filled from the work center's department only when that
            // department is enabled and the user has data permission for it. Each filled group
            // appends its field names to selectOql. Filling the workshop and the equipment yields
            // "ID,Code,IdWorkCenter,WorkCenter,IdWorkShop,WorkShop,IdEquipment,Equipment".
            if (dto.WorkShop == null || string.IsNullOrEmpty(dto.WorkShop.Code))
            {
                if (dto.WorkCenter.Department != null && !dto.WorkCenter.Department.Disabled &&
                    SCMAuth.HasDataAuth(SCMAuth.DataAuthDic("DepartmentDTO"), dto.WorkCenter.Iddepartment.ToString()))
                {
                    dto.IdWorkShop = dto.WorkCenter.Iddepartment;
                    dto.WorkShop = dto.WorkCenter.Department;
                    selectOql += ",IdWorkShop,WorkShop";
                }
            }
            // A blank equipment is filled from the work center under the same enabled and
            // data-permission checks as the workshop.
            if (dto.Equipment == null || string.IsNullOrEmpty(dto.Equipment.Code))
            {
                if (dto.WorkCenter.Equipment != null && !dto.WorkCenter.Equipment.Disabled &&
                    SCMAuth.HasDataAuth(SCMAuth.DataAuthDic("EquipmentDTO"), dto.WorkCenter.Idequipment.ToString()))
                {
                    dto.IdEquipment = dto.WorkCenter.Idequipment;
                    dto.Equipment = dto.WorkCenter.Equipment;
                    selectOql += ",IdEquipment,Equipment";

                }

            }
            // The work center's person is used only when TeamPerson is also empty. In that case
            // the person gets one team row with rate 1 that copies every quantity and the labour
            // time, and distribution by quantity is switched on.
            if (dto.Person == null || string.IsNullOrEmpty(dto.Person.Code))
            {

                if (string.IsNullOrEmpty(dto.TeamPerson) && dto.WorkCenter.Person != null && !dto.WorkCenter.Person.Disabled &&
                    SCMAuth.HasDataAuth(SCMAuth.DataAuthDic("PersonDTO"), dto.WorkCenter.Idperson.ToString()))
                {
                    dto.IdPerson = dto.WorkCenter.Idperson;
                    dto.Person = dto.WorkCenter.Person;
                    dto.IsDistributionByQuantity = true;
                    selectOql += ",ManufactureReportTeamDetails,IdPerson,Person,IsDistributionByQuantity";
                    ManufactureReportTeamDetailDTO team = new ManufactureReportTeamDetailDTO();
                    team.Status = DTOStatus.New;
                    team.Person = dto.Person;
                    team.IdPerson = team.Person.ID;
                    team.IsUseProcessSubUnit = dto.IsUseProcessSubUnit;
                    team.IdProcessSubUnit = dto.IdProcessSubUnit;
                    team.ProcessSubUnit = dto.ProcessSubUnit;
                    team.DistributionRate = splitQty;
                    team.Quantity = dto.Quantity;
                    team.Quantity2 = dto.Quantity2;
                    team.UnQualifiedQuantity = dto.UnQualifiedQuantity;
                    team.UnQualifiedQuantity2 = dto.UnQualifiedQuantity2;
                    team.BaseQuantity = dto.BaseQuantity;
                    team.SubQuantity = dto.SubQuantity;
                    team.ProcessSubUnitQuantity = dto.ProcessSubUnitQuantity;
                    team.ProcessSubUnitUnQualifiedQuantity = dto.ProcessSubUnitUnQualifiedQuantity;
                    team.LabourTime = dto.LabourTime;
                    dto.ManufactureReportTeamDetails.Add(team);
                }
            }
            //班组--明细带出
            if (dto.ProcessTeam == null || string.IsNullOrEmpty(dto.ProcessTeam.Code))
            {

                if (dto.WorkCenter.ProcessTeam != null && !dto.WorkCenter.ProcessTeam.Disabled &&
                    SCMAuth.HasDataAuth(SCMAuth.DataAuthDic("ProcessTeamDTO"), dto.WorkCenter.Idprocessteam.ToString()))
                {
                    dto.IdProcessTeam = dto.WorkCenter.Idprocessteam;
                    dto.ProcessTeam = dto.WorkCenter.ProcessTeam;
                    selectOql += ",IdProcessTeam,ProcessTeam";
                    if (dto.Person == null && string.IsNullOrEmpty(dto.TeamPerson))
                    {
                        var teamDTO = processTeamService.FindById(dto.ProcessTeam.ID) as Ufida.T.AA.DTO.ProcessTeamDTO;
                        if (teamDTO.ProcessTeamPersonDTOs != null && teamDTO.ProcessTeamPersonDTOs.Count > 0)
                        {
                            IList<string> teamNames = new List<string>();
                            //变更取自班组的明细中的人员数据进来
                            foreach (Ufida.T.AA.DTO.ProcessTeamPersonDTO processTeamPersonDTO in teamDTO.ProcessTeamPersonDTOs.Where(p => !p.Disabled))
                            {
                                //个人状态非禁用
                                if (!processTeamPersonDTO.Person.Disabled)
                                {
                                    ManufactureReportTeamDetailDTO teamDetailDTO = new ManufactureReportTeamDetailDTO();
                                    teamDetailDTO.Status = DTOStatus.New;
                                    teamDetailDTO.Person = processTeamPersonDTO.Person;
                                    teamDetailDTO.IdPerson = teamDetailDTO.Person.ID;
                                    teamDetailDTO.IsUseProcessSubUnit = dto.IsUseProcessSubUnit;
                                    teamDetailDTO.IdProcessSubUnit = dto.IdProcessSubUnit;
                                    teamDetailDTO.ProcessSubUnit = dto.ProcessSubUnit;
                                    teamDetailDTO.DistributionRate = processTeamPersonDTO.PieceworkDistributionRate;
                                    teamNames.Add(teamDetailDTO.Person.Name);
                                    dto.ManufactureReportTeamDetails.Add(teamDetailDTO);
                                }
                            }

                            // Distribution is switched to rate-based. The count includes any team
                            // rows the detail already had. With exactly one row, that row's person
                            // becomes the detail's person and TeamPerson is cleared. Otherwise
                            // TeamPerson lists the added member names, which is an empty string
                            // when every member was disabled.
                            dto.IsDistributionByQuantity = false;
                            selectOql += ",ManufactureReportTeamDetails,IsDistributionByQuantity";
                            if (dto.ManufactureReportTeamDetails.Count == 1)
                            {
                                ManufactureReportTeamDetailDTO teamDetailDTO = dto.ManufactureReportTeamDetails[0];
                                dto.Person = teamDetailDTO.Person;
                                dto.IdPerson = teamDetailDTO.Person.ID;
                                dto.TeamPerson = string.Empty;
                                selectOql += ",IdPerson,Person";
                            }
                            else
                            {
                                dto.TeamPerson = string.Join(",", teamNames);
                                selectOql += ",TeamPerson";
                            }
                        }
                    }

                }
            }
            return selectOql;
        }


        #endregion


        #region 批量审核\触发\回退所需方法AfterOperateTriggerCommon.cs

        /// <summary>
        /// 获得需要提示的列表
        /// </summary>
        /// <param name="returnValue"></param>
        /// <returns></returns>
        private int GetAutoCreateDraftCount(Dictionary<string, int> returnValue)
        {
            // Counts the entries whose value is 0. {"A":0,"B":2,"C":0} gives 2.
            int fCount = 0;
            foreach (string key in returnValue.Keys)
            {
                if (returnValue[key] == 0)
                 {
                    fCount++;
                }
            }
            return fCount;
        }


        /// <summary>
        /// All five generation flags are evaluated before ServiceMethodResvol.UserCtrlCommitTrans
        /// is called. The enabled generators then run in a fixed order (receive, arrival, transfer,
        /// first arrival, process arrival), each taking and returning the same result dictionary.
        /// The dictionary is stored on the report only when it is not empty.
        /// </summary>
        private void AutoCreateVoucher(ManufactureReportDTO dto)
        {
            Dictionary<string, int> returnValue = new Dictionary<string, int>();

            var fIsAutoGenerateProductReceive = this.IsAutoGenerateProductReceive(dto, null);
            var fIsAutoGenerateProductArrival = this.IsAutoGenerateProductArrival(dto, null);
            var fIsAutoGenerateProcessTransfer = this.IsAutoGenerateProcessTransfer(dto, null);
            var fIsAutoGenerateQualityFirstArrival = this.IsAutoGenerateQualityFirstArrival(dto, null);
            var fIsAutoGenerateQualityProcessArrival = this.IsAutoGenerateQualityProcessArrival(dto, null);
            ServiceMethodResvol.UserCtrlCommitTrans();
            if (fIsAutoGenerateProductReceive)
            {
                returnValue = AutoGenerateProductReceive(returnValue, dto, "Create");
            }
            if (fIsAutoGenerateProductArrival)
            {
                returnValue = AutoGenerateProductArrival(returnValue, dto, "Create");
            }
            if (fIsAutoGenerateProcessTransfer)
            {
                returnValue = AutoGenerateProcessTransfer(returnValue, dto, "Create");
            }
            if (fIsAutoGenerateQualityFirstArrival)
            {
                returnValue = AutoGenerateFirstArrival(returnValue, dto, "Create");
            }
            if (fIsAutoGenerateQualityProcessArrival)
            {
                returnValue = AutoGenerateProcessArrival(returnValue, dto, "Create");
            }


            if (returnValue.Count > 0)
            {
                dto.SetDynamicFieldValue("AutoGenerateProductReceive", returnValue);
            }
        }
        #endregion
    }
}
