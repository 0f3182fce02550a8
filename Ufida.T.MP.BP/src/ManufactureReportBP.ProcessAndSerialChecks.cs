/*
 * Validates manufacture report detail rows before they are accepted. The first check looks up the
 * process that precedes a row's order process; if that process needs quality inspection, it
 * requires earlier report rows for it that passed first-item inspection or process inspection,
 * depending on the option flags. The second check requires the work center, equipment, team or
 * worker fields named by a row's first-item inspection control type. Both record failures in a
 * caller-supplied dictionary keyed by row number, and the cross-serial-number methods delegate to
 * a checker object and return its string result unchanged.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using AjaxPro;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.DTOPersister;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Query.Interface;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.VoucherDesign.Interface;
using Ufida.T.EAP.Report.Interface;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.EAP.Mutex.DTO;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.VoucherExt.Interface;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.EAP.WF.DTO;

using Ufida.T.SCM.Base;
using Ufida.T.SCM.DTO;
using Ufida.T.BAP.Base;
using Ufida.T.BAP.BusinessApplication;
using Ufida.T.BAP.BusinessApplication.Entity;
using Ufida.T.BAP.BusinessApplication.BusinessVoucher;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.DI.DTO;
using Ufida.T.DI.Interface;
using Ufida.T.MP.BE;
using Ufida.T.MP.DTO;
using Ufida.T.MP.Interface;
using Ufida.T.OM.DTO;
using Ufida.T.OM.Interface;
using Ufida.T.PU.DTO;
using Ufida.T.PU.Interface;
using Ufida.T.PBC.DTO;
using Ufida.T.PBC.Interface;
using Ufida.T.PRT.Interface;
using Ufida.T.QM.DTO;
using Ufida.T.QM.Interface;
using Ufida.T.RE.DTO;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Ufida.T.SM.DTO;
using Ufida.T.SM.Interface;
using Ufida.T.SM.PeriodSetting.Interface;
using Ufida.T.ST.DTO;
using Ufida.T.SW.DTO;
using Ufida.T.SW.Interface;

using Ufida.T.UA.MP.ManufactureReport;
using Ufida.T.UA.MP.ManufactureReport.CrossSerialValidate;


namespace Ufida.T.MP.BP
{
   /// <summary>
	/// ManufactureReportBP:生产订单汇报单BP类
	/// </summary>
    public partial class ManufactureReportBP : Ufida.T.BAP.BusinessApplication.BusinessVoucher.BusinessVoucherBpBase<Ufida.T.MP.BE.ManufactureReport,Ufida.T.MP.DTO.ManufactureReportDTO>
    {
        /// <summary>
        /// Each service field is resolved once per BP instance through ServiceFactory with an "as"
        /// cast. If the returned object does not implement the interface, the field is null. Only
        /// the order and process-inspection services are called in this code.
        /// </summary>
        private IManufactureOrder manufactureOrderService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IManufactureOrder;
        private IOutSourceOrder outSourceOrderService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IOutSourceOrder;
        private IProcessDispatch processDispatchService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IProcessDispatch;
        private IProcessTransfer processTransferService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IProcessTransfer;
        private IMPComm mpCommService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IMPComm;
        private IProcessTeamService processTeamService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IProcessTeamService;
        private IPeriodService periodService = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.SM.PeriodSetting.Interface.IPeriodService;
        private Ufida.T.EAP.Interface.IEnumService _IEnumService = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.EAP.Interface.IEnumService;
        private IQualityProcessInspect qualityProcessInspectService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IQualityProcessInspect;
        /// <summary>
        /// Each check runs only when its option flag and the predecessor process's matching flag
        /// are both true. The method adds at most one entry per call, because each failure returns
        /// at once. Dictionary.Add throws on a duplicate key, so callers must pass a distinct rowNo
        /// for each row sharing one errorDic.
        /// </summary>
        private void CheckProductionProcessOption(Ufida.T.MP.DTO.ManufactureReportDetailDTO detailDTO, bool IsFirstItemInspectionOption, bool IsProcessInspectionOption, int rowNo, Dictionary<string, string> errorDic)
		{
			// A row not linked to an order process has no predecessor to inspect.
			if (detailDTO.ManufactureOrderProcessDetailId == null)
			{
				return;
			}
            // The check is skipped only when the dynamic field's text is exactly "true". The
            // comparison is case-sensitive, so "True" does not skip it.
            if(detailDTO.GetDynamicFieldValue("IsProductionProcessChecked")!=null&& detailDTO.GetDynamicFieldValue("IsProductionProcessChecked").ToString()=="true")
            {
                return;
            }

			//查询选择工序的 是否需要质检  工序顺序号  质检类型  是否需要工序实绩是否必须报工来料
			UFTable tempFablelist = manufactureOrderService.FindProcessorDetailTable("Id,IsNeedQualityInspection,IsFirstItemInspection,IsProcessInspection", " voucherId = " + detailDTO.ManufactureOrderId?.ToString() + " AND IdManufactureOrderDetailDTO = " + detailDTO.ManufactureOrderDetailId?.ToString() + " AND ID = " + "(SELECT IdPreManufactureOrderProcessDetailDTO FROM MP_ManufactureOrder_Process WHERE voucherId = " + detailDTO.ManufactureOrderId?.ToString() + " AND idManufactureOrderDetailDTO = " + detailDTO.ManufactureOrderDetailId?.ToString() + " AND id = " + detailDTO.ManufactureOrderProcessDetailId?.ToString() + ") ");
			// No row means no predecessor, for example the first process in the route, so nothing
			// is required.
			if (tempFablelist == null || tempFablelist.DataTable == null || tempFablelist.DataTable.Rows.Count == 0)
			{
				return;
			}
			// A null or DBNull flag counts as false.
			var IsNeedQualityInspection = tempFablelist.DataTable.Rows[0]["IsNeedQualityInspection"] != null && tempFablelist.DataTable.Rows[0]["IsNeedQualityInspection"] != DBNull.Value && Convert.ToBoolean(tempFablelist.DataTable.Rows[0]["IsNeedQualityInspection"]);
			var IsFirstItemInspection = tempFablelist.DataTable.Rows[0]["IsFirstItemInspection"] != null && tempFablelist.DataTable.Rows[0]["IsFirstItemInspection"] != DBNull.Value && Convert.ToBoolean(tempFablelist.DataTable.Rows[0]["IsFirstItemInspection"]);
			var IsProcessInspection = tempFablelist.DataTable.Rows[0]["IsProcessInspection"] != null && tempFablelist.DataTable.Rows[0]["IsProcessInspection"] != DBNull.Value && Convert.ToBoolean(tempFablelist.DataTable.Rows[0]["IsProcessInspection"]);
			// If the predecessor needs no inspection, the row passes whatever the option flags
			// are.
			if (!IsNeedQualityInspection)
			{
				return;
			}
			//查询是否汇报通过首检、或者工序检验
			string preReportWhere = "1 = 1 AND ManufactureOrderId = " + detailDTO.ManufactureOrderId?.ToString() + " AND ManufactureOrderDetailId = " + detailDTO.ManufactureOrderDetailId?.ToString() + " AND ManufactureOrderProcessDetailId = " + tempFablelist.DataTable.Rows[0]["Id"]?.ToString() + " ";

			List<ManufactureReportDetailDTO> PreReportDetailDTOList = (List<ManufactureReportDetailDTO>)new ManufactureReportDetail().FindList("Id,FirstQualityInspectionState,IdManufactureReportDTO", preReportWhere).Cast<ManufactureReportDetailDTO>().ToList();
			// An empty list and a list with no qualified row produce different messages ("not
			// done" versus "not completed"). One qualified row anywhere in the list is enough to
			// pass.
			if (IsFirstItemInspectionOption && IsFirstItemInspection)
			{
				if (PreReportDetailDTOList.Count == 0)
				{
					errorDic.Add(rowNo.ToString(), "产品：" + detailDTO.Inventory.Name + "，工序：" + detailDTO.Process.Name + "的前续工序未做首件检验，禁止本道工序汇报！");
					return;
				}
				var firstPass = PreReportDetailDTOList.Where(p => p.FirstQualityInspectionState.Id == SCMEnum.QMFirstQualityInspectionState.Qualified.Id).FirstOrDefault();
				if (firstPass == null)
				{
                    errorDic.Add(rowNo.ToString(), "产品：" + detailDTO.Inventory.Name + "，工序：" + detailDTO.Process.Name + "的前续工序未完成首件检验，禁止本道工序汇报！");
					return;
				}

			}
			// This check is independent of the first-item check, but it is reached only when that
			// check did not fail. So a row gets at most one of the four messages, and first-item
			// failures take precedence.
			if (IsProcessInspectionOption && IsProcessInspection)
			{
				if (PreReportDetailDTOList.Count == 0)
				{
                    errorDic.Add(rowNo.ToString(), "产品：" + detailDTO.Inventory.Name + "，工序：" + detailDTO.Process.Name + "的前续工序未做工序检验，禁止本道工序汇报！");
					return;
				}
				// This builds the IN list from the earlier report rows. For example, rows with ids
				// 5 and 9 give "5,9".
				var ManufactureReportDetailIds = string.Join(",", PreReportDetailDTOList.Select(p => (object)p.ID));
				// The check passes if at least one process-inspection detail is linked to any of
				// those report rows and its inspection voucher has state 189.
				var inspectedWhere = "manufactureReportDetailID IN (" + ManufactureReportDetailIds + ") AND QualityInspect.voucherState = 189";
				if (qualityProcessInspectService.FindDetailList("Id", inspectedWhere).Count == 0)
				{
                    errorDic.Add(rowNo.ToString(), "产品：" + detailDTO.Inventory.Name + "，工序：" + detailDTO.Process.Name + "的前续工序未完成工序检验，禁止本道工序汇报！");
					return;
				}
			}
		}

		//处理 首件检验控制方式 故障代码 
		private bool CheckFirstQualityInspectionTypeField(ManufactureReportDetailDTO detailDTO, int rowNo, Dictionary<string, string> errorDicFirstQualityInspectionTypeValidate) {

			// Rows whose process needs no inspection, and rows that are not first-item inspection
			// rows, pass without checks. In both cases the method returns true and adds nothing.
			if (!detailDTO.IsProcessNeedQualityInspection) {
				return true;
			}
			if (!detailDTO.IsFirstQualityInspection) {
				return true;
			}
			var missingTypeNames = "";

			// The control type is converted to text and each type's Id is matched with Contains,
			// so one value can select several types. For example, if the text contains both the
			// WorkCenter and Equipment ids while IdWorkCenter and IdEquipment are both null,
			// missingTypeNames becomes "WorkCenterName、EquipmentName、" after this step and the
			// next.
			if (detailDTO.FirstQualityInspectionControlType != null && detailDTO.FirstQualityInspectionControlType.ToString().Contains(SCMEnum.QMFirstItemInspectionControlType.WorkCenter.Id) && detailDTO.IdWorkCenter == null) {
                missingTypeNames += SCMEnum.QMFirstItemInspectionControlType.WorkCenter.Name + "、";
            }

			// Equipment is required only when its Id appears in the control type text and
			// IdEquipment is null.
			if (detailDTO.FirstQualityInspectionControlType != null && detailDTO.FirstQualityInspectionControlType.ToString().Contains(SCMEnum.QMFirstItemInspectionControlType.Equipment.Id) && detailDTO.IdEquipment == null) {
                missingTypeNames += SCMEnum.QMFirstItemInspectionControlType.Equipment.Name + "、";

			}
			// The team group check tests IdProcessTeam, not a group-specific field.
			if (detailDTO.FirstQualityInspectionControlType != null && detailDTO.FirstQualityInspectionControlType.ToString().Contains(SCMEnum.QMFirstItemInspectionControlType.TeamGroup.Id) && detailDTO.IdProcessTeam == null) {
                missingTypeNames += SCMEnum.QMFirstItemInspectionControlType.TeamGroup.Name + "、";

			}
			// The worker check tests IdPerson.
			if (detailDTO.FirstQualityInspectionControlType != null && detailDTO.FirstQualityInspectionControlType.ToString().Contains(SCMEnum.QMFirstItemInspectionControlType.Worker.Id) && detailDTO.IdPerson == null) {
                missingTypeNames += SCMEnum.QMFirstItemInspectionControlType.Worker.Name + "、";

			}

			// missingTypeNames ends with a trailing "、" that is trimmed for the message. The message repeats
			// the list of missing type names twice. Returning false tells the caller this row
			// failed, and the reason is stored under the row number.
			if (!string.IsNullOrWhiteSpace(missingTypeNames)) {
                errorDicFirstQualityInspectionTypeValidate.Add(rowNo.ToString(), "首件检控制方式包含" + missingTypeNames.TrimEnd('、') + "，" +missingTypeNames.TrimEnd('、') + "必须录入值！");
				return false;
			}

			// No missing field was found, including the case where
			// FirstQualityInspectionControlType is null.
			return true;
		}

    #region 跨序列号汇报

        /// <summary>
        /// 生产订单汇报检查跨序列号
        /// </summary>
        /// <param name="businessCode">单据类型编码</param>
        /// <param name="reportDetailList">本次保存的所有行</param>
        /// <param name="currentManufactureReportDetail">检查的行（与本次保存的所有行的关系：包含关系）</param>
        /// <param name="currentSnAccountDetailList">检查的行序列号集合（ 空传null ）</param>
        /// <returns>返回检查结果(空为成功)</returns>
        public string CheckManufactureReportCrossSerialNumber(string businessCode, List<ManufactureReportDetailDTO> reportDetailList, ManufactureReportDetailDTO currentManufactureReportDetail, List<SnAccountDetailDTO> currentSnAccountDetailList)
        {
            // The checker receives the whole saved row list together with the row being checked.
            // Its CheckCrossSerialNumber result is returned without interpretation.
            CheckCrossSerialNumberBase cross = new CheckCrossSerialNumberBase(
                                        businessCode,
                                        reportDetailList,      
                                        currentManufactureReportDetail,
                                        currentSnAccountDetailList); 
            string result = cross.CheckCrossSerialNumber();
            return result;
        }

        /// <summary>
        /// 生产订单汇报检查跨序列号 手持
        /// </summary>
        /// <param name="businessCode">单据类型编码</param>
        /// <param name="reportDetailList">本次保存的所有行</param>
        /// <param name="currentManufactureReportDetail">检查的行（与本次保存的所有行的关系：包含关系）</param>
        /// <param name="currentSnAccountDetailList">检查的行序列号集合（ 空传null ）</param>
        /// <returns>返回检查结果(空为成功)</returns>
        public string MBCheckManufactureReportCrossSerialNumber(string businessCode, List<ManufactureReportDetailDTO> reportDetailList, ManufactureReportDetailDTO currentManufactureReportDetail, List<SnAccountDetailDTO> currentSnAccountDetailList)
        {
            // This differs from CheckManufactureReportCrossSerialNumber only in constructing
            // MBCheckCrossSerialNumber. The instance is held as CheckCrossSerialNumberBase, so the
            // call runs whatever CheckCrossSerialNumber implementation that subclass resolves to.
            CheckCrossSerialNumberBase cross = new MBCheckCrossSerialNumber(
                                        businessCode,
                                        reportDetailList,
                                        currentManufactureReportDetail,
                                        currentSnAccountDetailList);
            string result = cross.CheckCrossSerialNumber();
            return result;
        }

        /// <summary>
        /// 生产订单汇报检查跨序列号（保存，修改、按钮）
        /// </summary>
        /// <param name="dto">保存或修改的单据</param>
        /// <param name="checkSnAccountDetailList">检查的行序列号集合</param>
        /// <returns>返回检查结果(空为成功)</returns>
        public string CheckManufactureReportCrossSerialNumberForSaveOrUpdate(ManufactureReportDTO dto, List<SnAccountDetailDTO> checkSnAccountDetailList)
        {
            // This uses the constructor that takes the whole voucher and the serial lines to
            // check, then runs the save/update variant of the check.
            CheckCrossSerialNumberBase cross = new CheckCrossSerialNumberBase(
                                        dto,
                                        checkSnAccountDetailList);
            string result = cross.CheckCrossSerialNumberForSaveOrUpdate();
            return result;
        }

        /// <summary>
        /// 生产订单汇报检查跨序列号（删除行）
        /// </summary>
        /// <param name="dto">删除的单据</param>
        /// <returns>返回检查结果(空为成功)</returns>
        public string CheckManufactureReportCrossSerialNumberForDeleteRow(ManufactureReportDTO dto)
        {
            // Only the voucher is supplied; no serial-number list is passed for the delete-row
            // check.
            CheckCrossSerialNumberBase cross = new CheckCrossSerialNumberBase(
                                        dto);
            string result = cross.CheckCrossSerialNumberForDeleteRow();
            return result;
        }
    #endregion
    }
}
