/*
 * Backs a mobile client for process reports: it builds draft reports from manufacture orders,
 * process dispatches, outsourced orders or a scanned barcode. It also loads a saved report with
 * its serials and rights, looks up labour prices, and saves, deletes or unapproves reports. A save
 * runs CreateYYManufactureReport, then ConvertAndValidate (checks, a rebuild of the client DTO,
 * more checks), then SaveManufactureReportDTO, which creates or updates the report through
 * ManufactureReportBP and submits it to the workflow. Serial rows and trace binds are marked New,
 * Unchanged or Deleted by comparing client data with stored rows. The fields
 * isSNCodeManufactureOrder and orderdetailId carry values from one method to a later one on the
 * same instance.
 */
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Interface;
using Ufida.T.MP.BE;
using Ufida.T.MP.DTO;
using Ufida.T.MP.Interface;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.SCM.BusinessApplication.Processor;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.DTO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlTypes;
using System.Text;
using Ufida.T.MB.DTO;
using Ufida.T.MB.Interface;
using Ufida.T.EAP.WF.DTO;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Aop.Util;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Dal;
using System.Diagnostics;
using Ufida.T.SM.MessageCenter.DTO;
using Ufida.T.SM.MessageCenter.Interface;
using Ufida.T.SM.VoucherSetting.Interface;
using Ufida.T.BAP.Base;
using Ufida.T.Process.Base;
using Ufida.T.Process.Base.Service;
using Ufida.T.SW.Interface;
using Ufida.T.MB.DTO.AutoGenerate;
using Ufida.T.BAP.BusinessApplication.AdapterService;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.Process.Base.Exception;
using Ufida.T.SA.DTO;
using Ufida.T.SCM.BusinessApplication.Processor.SerialNumberControl;
using Ufida.T.EAP.VoucherExt.Interface;
using Ufida.T.MP.Interface.AdapterService;
using Ufida.T.OM.DTO;
using Ufida.T.OM.Interface;
using Ufida.T.PBC.Interface;
using Ufida.T.PW.DTO;
using Ufida.T.MP.BP.MB;
using Ufida.T.EAP.Report.DTO;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// The fields isSNCodeManufactureOrder and orderdetailId are assigned in this class but never
    /// cleared. An instance used for a second call therefore starts with whatever values the first
    /// call left behind.
    /// </summary>
    public class MBManufactureReportBP
    {
        /// <summary>
        /// These services are resolved when the instance is created. Because of the as casts, a
        /// field holds null when the factory returns an object of another type, and the first call
        /// through that field then throws NullReferenceException.
        /// </summary>
        ITxBusCommon com = ServiceFactory.getService() as ITxBusCommon;
        /// <summary>
        /// userService and personService are used only by GetPersonByOperator, to find the person
        /// record of the logged-in operator. ConvertToManufactureReportDTO declares its own local
        /// personService, which hides this field.
        /// </summary>
        Ufida.T.EAP.Privilege.Interface.IUserService userService = ServiceFactory.getService() as Ufida.T.EAP.Privilege.Interface.IUserService;
        Ufida.T.AA.Interface.IPersonService personService = ServiceFactory.getService() as Ufida.T.AA.Interface.IPersonService;
        /// <summary>
        /// This field serves only the rights checks in SetMBAuth. ValidateBeforeConvert and Delete
        /// fetch IWFAuditService from the factory again at the point of use.
        /// </summary>
        Ufida.T.EAP.WF.Interface.IWFAuditService iWFAuditService = ServiceFactory.getService() as Ufida.T.EAP.WF.Interface.IWFAuditService;
        /// <summary>
        /// SetMBAuth passes the result of IsHasVoucherByMaker from this service to both the
        /// edit-rights helper and the delete-rights helper.
        /// </summary>
        Ufida.T.EAP.Privilege.Interface.IHoldRowAuthService holdRowAuthService = ServiceFactory.getService() as Ufida.T.EAP.Privilege.Interface.IHoldRowAuthService;
        /// <summary>
        /// Supplies SnSolution records whose visible detail names become the snSolutionDTO field on
        /// report lines. It is used by the load method, the source-selection draft builder and the
        /// barcode draft builder.
        /// </summary>
        Ufida.T.ST.Interface.ISnSolutionService snSolutionService = ServiceFactory.getService() as Ufida.T.ST.Interface.ISnSolutionService;
        /// <summary>
        /// Captured once, when the instance is built. Every rights check and the admin flag
        /// therefore use the user who was current at construction, not at call time.
        /// </summary>
        private Ufida.T.EAP.DataStruct.Context.UserInfo ctx = BusinessContext.Current.UserInfo;

        /// <summary>
        /// CreateYYManufactureReport sets this to the converted report just before that report is
        /// handed to SaveManufactureReportDTO.
        /// </summary>
        public ManufactureReportDTO DTO { get; set; }
        /// <summary>
        /// SyncManufactureReportConvertVoucherFromBarCode sets this to true when the barcode
        /// matches a serial code. CirculationYYManufactureReportInfoFromBarCode then reads it to
        /// narrow the lines to that one serial.
        /// </summary>
        private bool isSNCodeManufactureOrder = false;
        /// <summary>
        /// Report line id that getinfofrommanufactureorder passes to the stored-bind lookup.
        /// GetManufactureReportDTO sets it for each line just before it calls that method.
        /// </summary>
        private Object orderdetailId;

        /// <summary>
        /// 移动端生工序汇报单
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public void CreateYYManufactureReport(ManufactureReportDTO dto)
        {
            // When the business type is missing, or its code is not PO01 to PO04, the report is
            // neither validated nor saved, and the call returns without raising an error.
            if (dto.BusinessType != null)
            {
                // The null-conditional reads turn a missing Code into a null switch value. A null
                // value matches no case, so nothing happens.
                switch (((EAP.Domains.DTO)dto.BusinessType)?.Code?.ToString())
                {
                    // In-house codes PO01 and PO03 follow the same two steps as outsourced codes
                    // PO02 and PO04. The differences between them are handled inside conversion
                    // and validation, which branch on the code.
                    case "PO01":
                    case "PO03":
                        this.DTO = ConvertAndValidate(dto);
                        // This line runs only when ConvertAndValidate returned normally, because
                        // every failed check in it throws.
                        SaveManufactureReportDTO(this.DTO);
                        break;
                    case "PO02":
                    case "PO04":
                        this.DTO = ConvertAndValidate(dto);
                        SaveManufactureReportDTO(this.DTO);
                        break;
                }
            }
        }

        /// <summary>
        /// Reads "processdispatchquantitysubmit" before conversion because
        /// ConvertToManufactureReportDTO returns a new DTO without this dynamic field; it is copied
        /// back onto the result afterwards.
        /// </summary>
        private ManufactureReportDTO ConvertAndValidate(ManufactureReportDTO manufactureReportDTO)
        {
            var hasQtyMaterialInfo = manufactureReportDTO.GetDynamicFieldValue("processdispatchquantitysubmit");
            var opt = manufactureReportDTO.GetDynamicFieldValue("Operation");
            // "Operation" must be present: a value of 1 means an edit of an existing report, and
            // any other value builds a new one.
            if (opt == null)
            {
                // This is raised as a plain Exception, so it carries no business error code for
                // the client to map.
                throw new Exception("opertaion is not null");
            }
            // Checks that need the client's own lines and serial rows run here, before the rebuild
            // replaces them with stored or freshly built lines.
            ValidateBeforeConvert(manufactureReportDTO);
            // From here on, the variable holds the rebuilt report rather than the one the client
            // sent.
            manufactureReportDTO = ConvertToManufactureReportDTO(manufactureReportDTO);
            manufactureReportDTO.SetDynamicFieldValue("processdispatchquantitysubmit", hasQtyMaterialInfo);
            ValidateAfterConvert(manufactureReportDTO);
            return manufactureReportDTO;
        }

        /// <summary>
        /// Throws on the first rule that fails. The rules are an edit while approval is running,
        /// and, when the account option is on, a serial number reused across order processes.
        /// </summary>
        private void ValidateBeforeConvert(ManufactureReportDTO manufactureReportDTO)
        {
            // Operation is parsed with int.Parse. A value that is not an integer string therefore
            // throws FormatException before any business check runs.
            var opt = manufactureReportDTO.GetDynamicFieldValue("Operation");
            // An edit is refused while approval of this report is still running in the workflow.
            if (opt != null && int.Parse(opt.ToString()) == 1 && (ServiceFactory.getService() as IWFAuditService).ChecHasInProcess("MR10", manufactureReportDTO.ID.ToString()))
            {
                throw new BusinessException("SCM_WF_InProcessNotUpdate");
            }

            // Cross-serial-number checking runs only when the account option is "01".
            if (SCMOption.GetAccValue("MP", "ManufactureReportBanCrossSerialNumber") == "01")
            {
                // The first pass stamps every serial row with its line's source and order ids. The
                // second pass can then compare each line against all lines, including later ones.
                List<ManufactureReportDetailDTO> CheckSnManufacturDetails = new List<ManufactureReportDetailDTO>();
                // Holds the latest message from the cross-serial check. A null or empty value
                // means the line just checked passed.
                String CheckSnResult = null;
                foreach (var row in manufactureReportDTO.ManufactureReportDetails)
                {
                    // Every line must carry a SourceVoucherType, because its ID is read here
                    // without a null check. The copied value is what the serial rows below
                    // receive.
                    row.IdsourceVoucherType = row.SourceVoucherType.ID;
                    // Lines with no SNObject, a null serial list or an empty one still join the
                    // comparison list, just without stamped serial rows.
                    if (row.SNObject != null && row.SNObject.SnAccountDetails != null && row.SNObject.SnAccountDetails.Count > 0)
                    {
                        foreach (var snRow in row.SNObject.SnAccountDetails)
                        {
                            snRow.IdSourceVouchertype = row.IdsourceVoucherType;
                            snRow.MODetailID = row.ManufactureOrderDetailId;
                            snRow.MODetailProcessID = row.ManufactureOrderProcessDetailId;
                            snRow.MOID = row.ManufactureOrderId;
                        }
                    }
                    // Every line is added whether or not it has serials, so each later check
                    // compares against the whole report.
                    CheckSnManufacturDetails.Add(row);
                }

                // lineNo is 1-based and only appears in the error text, so the user sees which
                // detail failed.
                var lineNo = 0;
                foreach (var row in manufactureReportDTO.ManufactureReportDetails)
                {
                    lineNo++;
                    // Repeats the assignment made in the first pass, so the value does not change.
                    row.IdsourceVoucherType = row.SourceVoucherType.ID;
                    if (row.SNObject != null && row.SNObject.SnAccountDetails != null && row.SNObject.SnAccountDetails.Count > 0)
                    {
                        var listSnAccountDetails = row.SNObject.SnAccountDetails;
                        // Every line with serials is checked against the whole stamped list. The
                        // first non-empty message aborts the save.
                        CheckSnResult = new ManufactureReportBP().MBCheckManufactureReportCrossSerialNumber(manufactureReportDTO.BusinessType.Code, CheckSnManufacturDetails, row, listSnAccountDetails);
                        if (!String.IsNullOrEmpty(CheckSnResult))
                        {
                            throw new Exception("第【" + lineNo.ToString() + "】条明细，" + CheckSnResult);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs after conversion, so the checks see the rebuilt DTO with its resolved references,
        /// line codes and totals.
        /// </summary>
        private void ValidateAfterConvert(ManufactureReportDTO manufactureReportDTO)
        {
            var voucherTypeService = ServiceFactory.getService() as IVoucherTypeService;

            //执行校验重复外部单号处理
            new ValidateRepeatExternalCodeProcessor(new Dictionary<string, object>() {
            { "dto", manufactureReportDTO },
            { "tableName", "MP_ManufactureReport" },
            { "isBack", false }
            }).Execute();

            //执行校验基础资料执行操作权限
            new ValidateBaseInfoAuthProcessor(new Dictionary<string, object>() {
            { "dto", manufactureReportDTO }
            }).Execute();

            // The audit flag is stored on the DTO because later save logic reads "isneedaudit"
            // from it.
            var isneedaudit = voucherTypeService.IsNeedAudit(VoucherTypeConst.VchCode_ManufactureReport);
            manufactureReportDTO.SetDynamicFieldValue("isneedaudit", isneedaudit);//伪存储过程需要设置

            // A new report is stamped as coming from the mobile client. Without "New" rights the
            // draft is kept through MBHelp before the error is thrown, so the user's input is not
            // lost.
            if (manufactureReportDTO.Status == DTOStatus.New)
            {
                // Only a new report gets the mobile data source. An edited report is rebuilt from
                // the stored head and keeps the source it was saved with.
                manufactureReportDTO.DataSource = DataSource.TMoblie;
                //移动端生工序汇报单
                if (!com.IsHaveOperatAuth(ctx.UserID, VoucherTypeConst.VchCode_ManufactureReport, "New"))
                {
                    MBHelp.SaveDraftOrderDTO(manufactureReportDTO);
                    throw new BusinessException("SA_MB00005");
                }
            }
            else
            {
                // Editing needs "Edit" rights, with the same keep-draft-then-fail rule. The stored
                // copy goes under "__old_dto__" so later processors can compare old and new
                // values.
                if (!com.IsHaveOperatAuth(ctx.UserID, VoucherTypeConst.VchCode_ManufactureReport, "Edit"))
                {
                    MBHelp.SaveDraftOrderDTO(manufactureReportDTO);
                    throw new BusinessException("SA_MB00006");
                }
                // The stored report is loaded again by ID here. The rebuilt DTO is not used for
                // this copy, so "__old_dto__" reflects the saved state and not the client's input.
                ManufactureReportDTO oldDTO =
                    new ManufactureReportBP().FindById(manufactureReportDTO.ID);
                manufactureReportDTO.SetDynamicFieldValue("__old_dto__", oldDTO);
            }
            // Only newly added lines get the mobile data source. Existing lines keep their stored
            // source.
            foreach (var detail in manufactureReportDTO.ManufactureReportDetails)
            {
                if (detail.Status == DTOStatus.New)
                {
                    detail.DataSource = DataSource.TMoblie;
                }
            }

            // Serial rows from all lines are gathered, so a duplicate is caught across lines and
            // not only within one.
            List<SnAccountDetailDTO> snAccountDetailDTOs = new List<SnAccountDetailDTO>();
            foreach (var row in manufactureReportDTO.ManufactureReportDetails)
            {
                // A line adds nothing when it has no SNObject, when its serial list is null, or
                // when the list is empty.
                if (row.SNObject != null)
                {
                    if (row.SNObject.SnAccountDetails != null)
                    {
                        if (row.SNObject.SnAccountDetails.Count > 0)
                        {
                            foreach (var rowAcc in row.SNObject.SnAccountDetails)
                            {
                                snAccountDetailDTOs.Add(rowAcc);
                            }

                        }
                    }
                }
            }
            // CheckRepeat is skipped entirely when no line has serial rows.
            if (snAccountDetailDTOs.Count > 0)
            {
                // Serial rows marked Deleted during conversion are in this list too. CheckRepeat
                // removes them before grouping, so a dropped serial cannot count as a duplicate.
                CheckRepeat(snAccountDetailDTOs);
            }
            //委外工序预转入单校验
            var businessTypeCode = manufactureReportDTO.BusinessType.Code;
            // The material dispatch quantity check applies only to PO01 and PO02. The later
            // quantity, source quantity and highest-price checks run for every business type.
            if (businessTypeCode == "PO01" || businessTypeCode == "PO02")
            {
                new ManufactureReportMaterialDispatchQuantityControlProcessor(new Dictionary<string, object>() {
                { "dto", manufactureReportDTO }}).Execute();
            }

            // Each remaining processor receives the same converted report under the key dto. They
            // run in a fixed order, and the first one that throws stops the save.
            new ManufactureReportProcessDispatchQuantityControlProcessor(new Dictionary<string, object>() {
            { "dto", manufactureReportDTO }}).Execute();

            new ManufactureReportQuantityControlProcessor(new Dictionary<string, object>() {
            { "dto", manufactureReportDTO }}).Execute();

            new ManufactureReportSourceQuantityControlProcessor(new Dictionary<string, object>() {
            { "dto", manufactureReportDTO }}).Execute();

            new HighestPriceControlOutSourceProcessor(new Dictionary<string, object>() {
            { "dto", manufactureReportDTO }}).Execute();
        }

        /// <summary>
        /// Rebuilds a clean report from the client's DTO. For an edit it starts from the stored
        /// head, for a new report from defaults. Only fields the mobile client may change are
        /// copied, and each line is marked New, Unchanged or Deleted for the persister.
        /// </summary>
        private ManufactureReportDTO ConvertToManufactureReportDTO(ManufactureReportDTO transfDTO)
        {
            // Fallback qualified rate, 1 meaning 100%, used when the client sends no qualified
            // quantity.
            const int qualifiedRate = 1;
            // Built up below and returned. For an edit it starts as the stored head, and for a new
            // report it starts as a fresh DTO filled with defaults.
            ManufactureReportDTO dto = null;
            // A single ManufactureReportBP handles every stored lookup in this method: the head,
            // each kept line, and each line to delete.
            var manufactureReportBP = new ManufactureReportBP();
            // Used only for the field-rights check on the tax-inclusive price just before the line
            // loop.
            var tcom = ServiceFactory.getService() as ITxBusCommon;
            // Lower-cased ids of every line stored for this report. They are read from
            // MP_ManufactureReport_b after the line loop, in edit mode only.
            IList<string> oldDetailIds = new List<string>();
            // Lower-cased ids of the client lines that carry an ID. A stored id missing from this
            // list marks its line for deletion.
            List<string> detailIds = new List<string>();

            // Operation equal to 1 selects edit mode. The same test is repeated in the serial
            // section and the deleted-line section further down.
            var opt = transfDTO.GetDynamicFieldValue("Operation");
            if (opt != null && int.Parse(opt.ToString()) == 1)
            {
                // Only a PlatformException is translated here. Any other exception from the head
                // lookup passes through unchanged.
                try
                {
                    // A missing or changed stored head is reported as a concurrency conflict, not
                    // as a platform error.
                    dto = manufactureReportBP.FindHeadDTO(transfDTO.ID);
                }
                catch (PlatformException ex)
                {
                    if (ex.ErrorCode.Equals("DTOManage1004") || ex.ErrorCode.Equals("DTOManage1005"))
                    {
                        throw new BusinessException("BAP_VoucherConcurrency");
                    }
                    throw ex;
                }
                // The stored head starts as Unchanged, and the client's Ts is kept so the update
                // can detect a concurrent save.
                dto.Status = DTOStatus.Unchanged;
                // The native-currency check runs on the stored head before any client value is
                // copied onto it.
                new ValidateNativeCurrencyProcessor(new Dictionary<string, object> { { "dto", dto } }).Execute();
                dto.Ts = transfDTO.Ts;
            }
            else
            {
                // The new DTO keeps the client's ID. Each line later points to that ID through
                // IdmanufactureReportDTO.
                dto = new ManufactureReportDTO();
                dto.ID = transfDTO.ID;

                // Defaults are applied before Code is copied, so the client's code (or a generated
                // one) replaces any default.
                new SetManufactureReportDefaultHeadProcessor(new Dictionary<string, object> { { "dto", dto } }).Execute();

                dto.Code = transfDTO.Code;
                // IsModifiedCode is set to false and IsAutoCodeByMB to true for every new report,
                // whether its code came from the client or is generated below.
                dto.IsModifiedCode = false;
                dto.SetFieldValue("IsAutoCodeByMB", true);

                // With no code from the client, one is always generated automatically from the
                // voucher date.
                if (dto.Code == null)
                {
                    //条件
                    Dictionary<string, string> paras = new Dictionary<string, string>();
                    // The date used for numbering is the one the default head processor set. The
                    // client's voucher date is copied only after this block.
                    paras.Add(VoucherTypeConst.VchCode_ManufactureReport, dto.VoucherDate.ToString());
                    var voucherTypeService = ServiceFactory.getService() as IVoucherTypeService;
                    dto.Code = voucherTypeService.GetVoucherNewCodeAlwaysAuto(dto, paras);
                }
            }

            // Only the date part of the client's voucher date is kept.
            dto.VoucherDate = transfDTO.VoucherDate.Date;

            //业务类型
            var businessTypeID = transfDTO.GetFieldValue("BusinessType.ID");
            var busTypeService = ServiceFactory.getService() as IBusiTypeService;

            dto.IdbusinessType = businessTypeID;
            // The business type is loaded by the id the client sent. From here the branches read
            // the loaded code, while the flag section below reads the code on the client DTO.
            dto.BusinessType = busTypeService.FindById(businessTypeID);

            //部门
            var departmentID = transfDTO.GetFieldValue("Department.ID");
            // Department and person are set only when the client sends a non-empty id. Otherwise
            // the values from the stored head or the defaults stay.
            if (departmentID != null && !string.IsNullOrEmpty(departmentID.ToString()))
            {
                // Looked up only when a department id was sent.
                var depService = ServiceFactory.getService() as IDepartmentService;
                dto.Iddepartment = departmentID;
                dto.Department = depService.FindById(departmentID);
            }

            //人员
            var personID = transfDTO.GetFieldValue("Person.ID");
            // The person id follows the same rule as the department: a null or empty id leaves the
            // head's current person in place.
            if (personID != null && !string.IsNullOrEmpty(personID.ToString()))
            {
                var personService = ServiceFactory.getService() as IPersonService;
                dto.IdPerson = personID;
                dto.Person = personService.FindById(personID);
            }

            new SetManufactureReportHeadReadOnlyFieldsProcessor(new Dictionary<string, object>
                { { "source", transfDTO }, { "target", dto }}).Execute();

            // Memo is copied exactly as sent, so an empty memo from the client clears the stored
            // one. ExternalCode below is treated differently.
            dto.Memo = transfDTO.Memo;

            // Copied as sent, with no default applied.
            dto.IsAutoGenerateRecieveVoucher = transfDTO.IsAutoGenerateRecieveVoucher;


            // An empty external code does not clear one already on the report.
            if (!String.IsNullOrEmpty(transfDTO.ExternalCode))
            {
                // Example: a stored code X1 and an empty code from the client leave X1; a code X2
                // from the client replaces it.
                dto.ExternalCode = transfDTO.ExternalCode;
            }
            dto.IsProcessAutoQualityInspect = transfDTO.IsProcessAutoQualityInspect;

            //动态字段
            //行项目代码转换
            foreach (string key in transfDTO.DynamicPropertyKeys)
            {
                // Only custom fields whose keys start with priuser or pubuser are carried over.
                // All other dynamic fields on the client DTO are dropped from the rebuilt head.
                if (key.StartsWith("priuser") || key.StartsWith("pubuser"))
                {
                    dto.SetDynamicFieldValue(key, transfDTO.GetDynamicFieldValue(key));
                }
            }

            // Inventory and partner/department/person/currency references on the client lines are
            // resolved first, because the line loop below reads them from transfDTO.
            new SyncDetailInventoryProcessor(new Dictionary<string, object> { { "dto", transfDTO } }).Execute();

            // Maps each reference type to the line attribute it fills: partner, outsourcing
            // department, outsourcing person and currency.
            new SyncDetailDTOsProcessor(new Dictionary<string, object>
                { { "dto",transfDTO},
                { "fieldsInfo",new Dictionary<string,string>{
                    { typeof (PartnerDTO).Name,ManufactureReportDetailDTO.AttributeFields.Partner}, {typeof(DepartmentDTO).Name,ManufactureReportDetailDTO.AttributeFields.OutSourceDepartment},{typeof (PersonDTO).Name,ManufactureReportDetailDTO.AttributeFields.OutSourcePerson},{typeof (CurrencyDTO).Name,ManufactureReportDetailDTO.AttributeFields.Currency}
                    }}
                }).Execute();

            // Counts lines as they are written. It supplies the four-digit line code and starts at
            // 0 for each conversion.
            int lineNo = 0;
            // Field rights on the tax-inclusive price are checked once. Without them, outsourced
            // lines keep the stored price and do not take the client's value.
            var isHaveAuth = tcom.IsHaveFieldAuth(ctx.UserID, VoucherTypeConst.VchCode_ManufactureReport,
                      $"{nameof(ManufactureReportDetailDTO)}.{ManufactureReportDetailDTO.AttributeFields.OrigTaxPrice}");
            // Lines are processed in the client's order. Stored lines the client left out are
            // handled after this loop.
            foreach (ManufactureReportDetailDTO transfDetail in transfDTO.ManufactureReportDetails)
            {
                ManufactureReportDetailDTO detail = null;

                // A line with an id is reloaded from storage and marked Unchanged. A line without
                // an id is new.
                if (transfDetail.ID != null && !string.IsNullOrEmpty(transfDetail.ID.ToString()))
                {
                    // The stored line is loaded, so any field the client may not change keeps its
                    // saved value.
                    detail = manufactureReportBP.FindDetailById(transfDetail.ID);
                    detail.Status = DTOStatus.Unchanged;
                    // The client's Ts replaces the stored value, so the save can tell whether the
                    // line changed since the client read it.
                    detail.Ts = transfDetail.Ts;
                }
                else
                {
                    // A line without an ID starts empty. Every field it keeps comes from the
                    // client or from the processors below.
                    detail = new ManufactureReportDetailDTO();
                    detail.Status = DTOStatus.New;
                }

                new SetManufactureReportDetailReadOnlyFieldsProcessor(new Dictionary<string, object>
                { { "source", transfDetail }, { "target", detail }}).Execute();

                // A reference whose id is blank is cleared, so a stale object is not saved with an
                // empty id.
                detail.Partner = string.IsNullOrWhiteSpace(transfDetail.IdPartner?.ToString()) ? null : transfDetail.Partner;
                // The id is copied even when it is blank, while the object next to it was set to
                // null just above.
                detail.IdPartner = transfDetail.IdPartner;
                detail.OutSourceDepartment = string.IsNullOrWhiteSpace(transfDetail.IdOutSourceDepartment?.ToString()) ? null : transfDetail.OutSourceDepartment;
                detail.IdOutSourceDepartment = transfDetail.IdOutSourceDepartment;
                detail.OutSourcePerson = string.IsNullOrWhiteSpace(transfDetail.IdOutSourcePerson?.ToString()) ? null : transfDetail.OutSourcePerson;
                detail.IdOutSourcePerson = transfDetail.IdOutSourcePerson;

                // Currency, its id and the exchange rate are copied as sent. Unlike partner and
                // outsourcing references, a blank id does not clear the currency.
                detail.Currency = transfDetail.Currency;
                detail.IdCurrency = transfDetail.IdCurrency;
                detail.ExchangeRate = transfDetail.ExchangeRate;

                //生产加工汇报单
                if (dto.BusinessType.Code.ToString() == "PO01" || dto.BusinessType.Code.ToString() == "PO03")
                {
                    // In-house lines take their labour price and amount straight from the client.
                    // Outsourced lines get price and amount from SetPriceAndAmountProcessor later
                    // in the loop.
                    detail.LabourPrice = transfDetail.LabourPrice;
                    detail.Amount = transfDetail.Amount;
                    // Every in-house line needs a workshop id. The first line without one stops
                    // the whole conversion with a business error.
                    if (string.IsNullOrEmpty(transfDetail.IdWorkShop?.ToString()))
                    {
                        throw new BusinessException("MP_ManufactureReport_WorkShopNotNull");
                    }
                    // Either a person id or a team person text must be present. Only when both are
                    // empty does the line fail.
                    if (string.IsNullOrEmpty(transfDetail.IdPerson?.ToString()) && string.IsNullOrEmpty(transfDetail.TeamPerson))
                    {
                        throw new BusinessException("MP_ManufactureReport_PersonAndTeamPersonNotNull");
                    }

                    // The workshop is copied without blank-id clearing, since its id was checked
                    // just above.
                    detail.WorkShop = transfDetail.WorkShop;
                    detail.IdWorkShop = transfDetail.IdWorkShop;
                    // A process team is set to null when its id is blank, following the same rule
                    // as partner above.
                    detail.ProcessTeam = string.IsNullOrWhiteSpace(transfDetail.IdProcessTeam?.ToString()) ? null : transfDetail.ProcessTeam;
                    detail.IdProcessTeam = transfDetail.IdProcessTeam;
                    detail.Person = transfDetail.Person;
                    detail.IdPerson = transfDetail.IdPerson;
                    detail.SalaryType = transfDetail.SalaryType;
                    // PieceworkBasis is read again below, where it decides whether amounts are
                    // blanked for PO01.
                    detail.PieceworkBasis = transfDetail.PieceworkBasis;
                }

                //委外加工汇报单
                if (((EAP.Domains.DTO)dto.BusinessType).Code.Equals("PO02") ||
                    ((EAP.Domains.DTO)dto.BusinessType).Code.Equals("PO04"))
                {
                    // For PO02 and PO04 the client's tax rate wins. Only a missing rate falls back
                    // to the default for the line's partner, process and inventory.
                    detail.TaxRate = transfDetail.TaxRate;
                    if (!detail.TaxRate.HasValue)
                    {
                        // The default is looked up from the line's current partner, process and
                        // inventory, with null as the last argument.
                        detail.TaxRate = new GetServiceAdapter().OMCommService.GetDefaultTax(detail.Partner, detail.Process, detail.Inventory, null);
                    }
                }

                detail.SetFieldValue("Uuid", transfDetail?.GetFieldValue("Uuid"));
                // Each line is linked back to the head.
                detail.IdmanufactureReportDTO = dto.ID;
                detail.ManufactureReport = dto;

                if (((EAP.Domains.DTO)dto.BusinessType).Code.Equals("PO02") ||
                    ((EAP.Domains.DTO)dto.BusinessType).Code.Equals("PO04"))
                {
                    if (isHaveAuth)
                    {
                        // Price and amount are copied together, so a user without field rights
                        // changes neither of them.
                        detail.OrigTaxPrice = transfDetail.OrigTaxPrice;
                        detail.OrigTaxAmount = transfDetail.OrigTaxAmount;
                    }
                }

                //质量
                detail.IsProcessNeedQualityInspection = transfDetail.IsProcessNeedQualityInspection;
                // The inspection flags are copied as sent. Two of them, IsFirstQualityInspection
                // and IsProcessQualityInspection, also decide the amount-blanking flag below.
                detail.IsProcessQualityInspection = transfDetail.IsProcessQualityInspection;
                detail.IsFirstQualityInspection = transfDetail.IsFirstQualityInspection;
                detail.FirstQualityInspectionControlTypeSelect = transfDetail.FirstQualityInspectionControlTypeSelect;
                detail.FirstQualityInspectionControlType = transfDetail.FirstQualityInspectionControlType;
                detail.FirstQualityInspectionState = transfDetail.FirstQualityInspectionState;

                // These roving-inspection and return fields are copied as sent, with no check
                // here.
                detail.IsRovingInspection = transfDetail.IsRovingInspection;
                detail.InspectType = transfDetail.InspectType;
                detail.InspectionSamplingRate = transfDetail.InspectionSamplingRate;
                detail.InspectionReturnReason = transfDetail.InspectionReturnReason;
                // The return reason id follows the reason object. Without a reason object, the id
                // already on the line is left unchanged.
                if (detail.InspectionReturnReason != null)
                {
                    detail.IdInspectionReturnReason = transfDetail.InspectionReturnReason.ID;
                }
                // Multi-reason values are copied as sent, independently of the single reason
                // above.
                detail.MultiInspectionReturnReason = transfDetail.MultiInspectionReturnReason;
                detail.MultiInspectionReturnReasonSelect = transfDetail.MultiInspectionReturnReasonSelect;
                detail.ScrapReason = transfDetail.ScrapReason;
                if (detail.ScrapReason != null)
                {
                    detail.IdScrapReason = transfDetail.ScrapReason.ID;
                }
                // Scrap reason id follows the same rule as the return reason: it is set only when
                // a reason object is sent.
                detail.MultiScrapReason = transfDetail.MultiScrapReason;
                detail.MultiScrapReasonSelect = transfDetail.MultiScrapReasonSelect;
                detail.ScrapType = transfDetail.ScrapType;

                new SetFreeitemsProcessor(new Dictionary<string, object> { { "source", transfDetail }, { "target", detail } }).Execute();

                // Quantity must be copied before the rate below, because the qualified rate
                // divides by it.
                detail.Quantity = transfDetail.Quantity;

                detail.UnQualifiedQuantity = transfDetail.UnQualifiedQuantity;

                //合格数量
                if (transfDetail.QualifiedQuantity != null)
                {
                    // Example: qualified 45 over quantity 50 gives 0.9. A null quantity makes the
                    // lifted division null, and the rate then falls back below.
                    detail.QualifiedRate = transfDetail.QualifiedQuantity / detail.Quantity;
                }
                //合格率
                if (detail.QualifiedRate != null)
                {
                    // Example: 2 over 3 rounds to 0.6667, and 0.12345 becomes 0.1235 because
                    // midpoints round away from zero.
                    detail.QualifiedRate = Math.Round(detail.QualifiedRate.Value, 4, MidpointRounding.AwayFromZero);
                }
                else
                {
                    // Reached only while the rate is still null. A rate already on the line, for
                    // example from the stored line, is kept, and only a null rate becomes 1.
                    detail.QualifiedRate = qualifiedRate;
                }

                // The distribution flag and team person copied here are later used by
                // SplitTeamPersonDetailProcessor.
                detail.IsDistributionByQuantity = transfDetail.IsDistributionByQuantity;
                detail.IsNeedQualityInspection = transfDetail.IsNeedQualityInspection;
                detail.IsNeedTransfer = transfDetail.IsNeedTransfer;
                detail.IsAutoTransfer = transfDetail.IsAutoTransfer;
                // An empty team person is allowed only when a person id was sent; that was checked
                // above for in-house lines.
                detail.TeamPerson = transfDetail.TeamPerson;
                detail.Batch = transfDetail.Batch;
                detail.QualifiedQuantity = transfDetail.QualifiedQuantity;
                detail.TotalInspectionQuantity = transfDetail.TotalInspectionQuantity;
                detail.TotalReportQuantity = transfDetail.TotalReportQuantity;
                detail.InspectionReturnQuantity = transfDetail.InspectionReturnQuantity;
                // The reported, inspected and scrap totals are copied as sent and are not
                // recomputed in this method.
                detail.ScrapQuantity = transfDetail.ScrapQuantity;
                // Every line takes the head's voucher date, already cut to its date part.
                detail.VoucherDate = dto.VoucherDate;
                detail.FirstQualityInspectionStateCnyCtlField = transfDetail.FirstQualityInspectionStateCnyCtlField;

                // The process sub-unit fields are copied only when the line uses a sub-unit.
                // Otherwise the values already on the line stay.
                if (transfDetail.IsUseProcessSubUnit)
                {
                    detail.IsUseProcessSubUnit = transfDetail.IsUseProcessSubUnit;
                    detail.IdProcessSubUnit = transfDetail.IdProcessSubUnit;
                    detail.ProcessSubUnitExchangeRate = transfDetail.ProcessSubUnitExchangeRate;
                    detail.ProcessSubUnitQuantity = transfDetail.ProcessSubUnitQuantity;
                    detail.ProcessSubUnitUnQualifiedQuantity = transfDetail.ProcessSubUnitUnQualifiedQuantity;
                    detail.ProcessSubUnitLabourPrice = transfDetail.ProcessSubUnitLabourPrice;
                    detail.ProcessSubUnitOutSourceOrigPrice = transfDetail.ProcessSubUnitOutSourceOrigPrice;
                    detail.ProcessSubUnitOutSourceOrigTaxPrice = transfDetail.ProcessSubUnitOutSourceOrigTaxPrice;
                    detail.ProcessSubUnitOutSourceOrigDiscountPrice = transfDetail.ProcessSubUnitOutSourceOrigDiscountPrice;
                    detail.ProcessSubUnitQualifiedQuantity = transfDetail.ProcessSubUnitQualifiedQuantity;
                    detail.ProcessSubUnitInspectionReturnQuantity = transfDetail.ProcessSubUnitInspectionReturnQuantity;
                    detail.ProcessSubUnitScrapQuantity = transfDetail.ProcessSubUnitScrapQuantity;
                    detail.ProcessSubUnitTotalReportQuantity = transfDetail.ProcessSubUnitTotalReportQuantity;
                    detail.ProcessSubUnitInspectionReturnQuantity = transfDetail.ProcessSubUnitInspectionReturnQuantity;
                }

                new SetManufactureReportTeamDetailsProcessor(new Dictionary<string, object> { { "source", transfDetail }, { "target", detail } }).Execute();

                new SetManufactureReportSuspendProcessor(new Dictionary<string, object> { { "source", transfDetail }, { "target", detail } }).Execute();

                // The trace flags are copied as sent; they are not used again in this method.
                detail.IsTraceEquipment = transfDetail.IsTraceEquipment;
                detail.IsTraceProcess = transfDetail.IsTraceProcess;
                //主单位赋值

                detail.Idunit = transfDetail.Idunit;
                // The main unit must be one of the inventory's unit price entries. First() throws
                // if no entry matches Idunit.
                detail.Unit = transfDetail.Inventory.InvUnitPriceDTOs.First(item => item.Idunit.ToString() == transfDetail.Idunit.ToString()).Unit;

                //副单位
                if (transfDetail.Idunit2 != null && !string.IsNullOrEmpty(transfDetail.Idunit2.ToString()))
                {
                    detail.Idunit2 = transfDetail.Idunit2;
                    // The second unit is set only when Idunit2 is sent. First throws when the
                    // inventory has no price entry for that unit.
                    detail.Unit2 = transfDetail.Inventory.InvUnitPriceDTOs.First(item => item.Idunit.ToString() == transfDetail.Idunit2.ToString()).Unit;
                }

                // The client's unit exchange rate is kept only for change type "00" units.
                if (detail.Unit != null && detail.Unit.ChangeType1 != null && detail.Unit.ChangeType1.Code == "00")
                {
                    // For any other change type, the line keeps the exchange rate it already had.
                    detail.UnitExchangeRate = transfDetail.UnitExchangeRate;
                }

                // "unit2" is removed from the changed-property list before quantities and units
                // are recalculated.
                detail.ChangedProperty.Remove("unit2");
                new SetQuantityAndUnitForManufactureReportProcessor(new Dictionary<string, object> { { "detail", detail } }).Execute();

                //不计算原币无税金额
                bool isNotCalOrigTaxAmount = false;
                // PO01 skips the untaxed amount when the first-article state is 00 or process
                // inspection is on, but only with piecework basis 01. PO02 skips it on the same
                // inspection conditions without the piecework rule. Other codes never skip.
                if (transfDTO.BusinessType != null
                    && transfDTO.BusinessType.Code == "PO01")
                {
                    if (transfDetail.IsFirstQualityInspection
                         && transfDetail.FirstQualityInspectionState != null
                         && transfDetail.FirstQualityInspectionState.Code == "00"
                         && transfDetail.PieceworkBasis != null
                         && transfDetail.PieceworkBasis.Code == "01")
                    {
                        // The first-article condition needs both state 00 and piecework basis 01
                        // on the client line.
                        isNotCalOrigTaxAmount = true;
                    }

                    if (transfDetail.IsProcessQualityInspection
                         && transfDetail.PieceworkBasis != null
                         && transfDetail.PieceworkBasis.Code == "01")
                    {
                        isNotCalOrigTaxAmount = true;
                    }
                }
                else if (transfDTO.BusinessType != null
                    && transfDTO.BusinessType.Code == "PO02")
                {
                    if (transfDetail.IsFirstQualityInspection
                         && transfDetail.FirstQualityInspectionState != null
                         && transfDetail.FirstQualityInspectionState.Code == "00")
                    {
                        // For PO02 only the inspection state decides; piecework basis is not read.
                        isNotCalOrigTaxAmount = true;
                    }

                    // Process inspection alone sets the flag for PO02.
                    if (transfDetail.IsProcessQualityInspection)
                    {
                        isNotCalOrigTaxAmount = true;
                    }
                }

                // The flag is stored on the client line so SetPriceAndAmountProcessor can read it.
                if (isNotCalOrigTaxAmount)
                {
                    // The flag is stored as the text true or false, not as a bool.
                    transfDetail.SetDynamicFieldValue("isNotCalOrigTaxAmount", "true");
                }
                else
                {
                    // The flag is always written, so a stale true from an earlier conversion of
                    // the same client DTO is reset.
                    transfDetail.SetDynamicFieldValue("isNotCalOrigTaxAmount", "false");
                }

                // Outsourced lines compute price and amount here, after the flag is set. In-house
                // lines only keep the client's price strategy.
                if (((EAP.Domains.DTO)dto.BusinessType).Code.Equals("PO02") ||
                   ((EAP.Domains.DTO)dto.BusinessType).Code.Equals("PO04"))
                {
                    //计算生产汇报总价等的时候需要配合是否不计算原币无税金额的开关，所以计算要放在上述逻辑后面
                    new SetPriceAndAmountProcessor(new Dictionary<string, object>
                { { "source", transfDetail }, { "target", detail }, { "BusinessTypeCode", transfDTO.BusinessType.Code } }).Execute();
                }
                else //生工汇报移动端工价策略赋值
                {
                    // For PO01 and PO03 no price processor runs here. Labour price and amount were
                    // already copied from the client above.
                    detail.PriceStrategyTypeId = transfDetail.PriceStrategyTypeId;
                    detail.PriceStrategyTypeName = transfDetail.PriceStrategyTypeName;
                }

                // Amounts are cleared after pricing, so a value the processor computed cannot
                // survive when the flag is set.
                if (isNotCalOrigTaxAmount)
                {
                    detail.Amount = null;
                    detail.OrigTaxAmount = null;
                    detail.OrigDiscountAmount = null;
                    // All four amount fields are nulled, whichever of them the processor filled.
                    detail.OrigTax = null;
                }

                // Line codes restart at 0000 on every save and follow the client's order: first
                // line "0000", second "0001".
                detail.Code = lineNo.ToString().PadLeft(4, '0');
                lineNo++;

                // Ids are lower-cased to match the lower-cased ids read from
                // MP_ManufactureReport_b below.
                if (detail.ID != null)
                {
                    // Only a line whose ID is set is recorded here. Stored ids that are not in
                    // this list are deleted after the loop.
                    detailIds.Add(detail.ID.ToString().ToLower());
                }

                //行项目代码转换
                foreach (string key in transfDetail.DynamicPropertyKeys)
                {
                    if (key.StartsWith("priuser") || key.StartsWith("pubuser"))
                    {
                        // Uses the same priuser and pubuser filter as the head, applied to each
                        // line.
                        detail.SetDynamicFieldValue(key, transfDetail.GetDynamicFieldValue(key));
                    }
                }

                // CanReportQuantity is passed through for the quantity checks that run later.
                detail.SetDynamicFieldValue("CanReportQuantity", transfDetail.GetDynamicFieldValue("CanReportQuantity"));

                detail.IdWorkCenter = transfDetail.IdWorkCenter;
                // Work centre and equipment ids are copied without loading their objects.
                detail.IdEquipment = transfDetail.IdEquipment;

                // Waste quantities in the main and process sub-unit are copied as sent, with no
                // conversion between them.
                detail.ProcessWasteQuantity = transfDetail.ProcessWasteQuantity;
                detail.MaterialWasteQuantity = transfDetail.MaterialWasteQuantity;
                detail.ProcessSubUnitProcessWasteQuantity = transfDetail.ProcessSubUnitProcessWasteQuantity;
                detail.ProcessSubUnitMaterialWasteQuantity = transfDetail.ProcessSubUnitMaterialWasteQuantity;

                detail.TimeSheetUnit = transfDetail.TimeSheetUnit;
                detail.StandardLabourTime = transfDetail.StandardLabourTime;
                detail.LabourTime = transfDetail.LabourTime;
                // Start and finish dates and times are copied as separate fields, exactly as sent.
                detail.StartDate = transfDetail.StartDate;
                detail.StartTime = transfDetail.StartTime;
                detail.FinishDate = transfDetail.FinishDate;
                detail.FinishTime = transfDetail.FinishTime;

                // Maps SNCode to the stored serial row for this line. It stays empty for a new
                // report.
                Dictionary<string, SnAccountDetailDTO> oldSns = new Dictionary<string, SnAccountDetailDTO>();
                // Holds the stored serial rows for this line in the order they were returned. It
                // stays empty unless this is an edit.
                List<SnAccountDetailDTO> oldList = new List<SnAccountDetailDTO>();

                // For an edit, the serials already stored for this line are loaded and keyed by
                // SNCode. Dictionary.Add throws if the same code appears twice.
                if (opt != null && int.Parse(opt.ToString()) == 1)
                {
                    // The report's voucher type id is looked up again for every line in edit mode.
                    var idVoucherType = (SCMVoucherType.GetVoucherType(VoucherTypeConst.VchCode_ManufactureReport) as EAP.Domains.DTO).ID;
                    // Stored serials are fetched by the voucher type id and the client line's ID.
                    oldList = (ServiceFactory.getService() as ST.Interface.ISerialNumber).GetSnList(idVoucherType.ToString(), transfDetail.ID.ToString());
                    foreach (var row in oldList)
                    {
                        // Example: stored codes A and B give two entries; a second stored A would
                        // throw ArgumentException.
                        oldSns.Add(row.SNCode, row);
                    }
                }

                // Filled by the loop below. It is then compared with oldSns to find stored serials
                // that the client dropped.
                Dictionary<string, SnAccountDetailDTO> transfSns = new Dictionary<string, SnAccountDetailDTO>();
                // A line with client serials takes over the client's SNObject. Each serial gets
                // its references resolved and its order ids set.
                if (transfDetail.SNObject != null && transfDetail.SNObject.SnAccountDetails.Count > 0)
                {
                    // The client's SNObject itself is assigned. Deleted rows appended below
                    // therefore go into the client's own list.
                    detail.SNObject = transfDetail.SNObject;

                    // Each client serial is prepared in turn: its references are resolved, order
                    // ids are set, ts is read and a status is chosen.
                    foreach (var temp in transfDetail.SNObject.SnAccountDetails)
                    {
                        // Bind references are resolved only when the serial has at least one bind.
                        if (temp.SnAccountDetailTraceBinds != null &&
                    temp.SnAccountDetailTraceBinds.Count > 0)
                        {
                            synBindInventoryInfo(temp.SnAccountDetailTraceBinds);
                        }

                        // Resolves the warehouse, partner, project, department, units and
                        // inventory from the ids on the serial row.
                        synSerinumData(temp);
                        //新分管序列号赋数
                        temp.MODetailID = transfDetail.ManufactureOrderDetailId;
                        // The order ids come from the client line, so they replace any ids the
                        // serial row already carried.
                        temp.MODetailProcessID = transfDetail.ManufactureOrderProcessDetailId;
                        temp.MOID = transfDetail.ManufactureOrderId;
                        // The serial's current ts is read so the serial update can detect
                        // concurrent changes. EscapeSql doubles single quotes in the code.
                        var sql = "SELECT ts FROM dbo.ST_SerialNumber WHERE SNCode = '" + EscapeSql(temp.SNCode) + "' AND InIdVoucherType = 69";
                        // Reads ts through a plain DB session. The stored-line lookup after the
                        // loop uses the user-controlled transaction session instead.
                        Ufida.T.EAP.Data.UFTable tableNo = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(sql);
                        // Only the first row's ts is used. A serial with no matching row keeps
                        // whatever SerialNumberTs it had.
                        if (tableNo.DataTable.Rows.Count > 0)
                        {
                            temp.SerialNumberTs = tableNo.DataTable.Rows[0]["ts"].ToString();
                        }
                        // A serial already stored stays Unchanged, and its trace binds are merged.
                        // A serial not stored yet becomes New, together with all of its binds.
                        if (oldSns.ContainsKey(temp.SNCode))
                        {
                            // Matching is by SNCode alone, against this line's stored serials.
                            temp.Status = DTOStatus.Unchanged;
                            // The merge uses the client line's ID, the same ID the stored serials
                            // were loaded with.
                            setSnAccountDetailBindsInfo(temp, transfDetail.ID);
                        }
                        else
                        {
                            // A serial not stored for this line is new, even if it is stored on
                            // another line.
                            temp.Status = DTOStatus.New;
                            if (temp.SnAccountDetailTraceBinds != null &&
temp.SnAccountDetailTraceBinds.Count > 0)
                            {
                                foreach (var snAccountDetailTraceBind in temp.SnAccountDetailTraceBinds)
                                {
                                    // Every bind of a new serial becomes New; stored binds are not
                                    // consulted.
                                    snAccountDetailTraceBind.Status = DTOStatus.New;
                                }
                            }
                        }
                        // Add throws when the client sends the same SNCode twice on one line.
                        transfSns.Add(temp.SNCode, temp);
                    }
                }
                detail.SNCount = transfDetail.SNCount;
                // SNCount and SerialNumbers are copied even when the client sends no serial rows.
                detail.SerialNumbers = transfDetail.SerialNumbers;

                // Stored serials the client no longer sends are marked Deleted, along with their
                // binds, and added to the line's SNObject. A new SNObject is created if the client
                // sent none.
                if (oldSns.Count > 0)
                {
                    if (oldList.Count > 0)
                    {
                        foreach (var temp in oldList)
                        {
                            // Example: stored A, B and C with client A and C marks B as Deleted
                            // and appends it to the line's serials.
                            if (!transfSns.ContainsKey(temp.SNCode) && oldSns.ContainsKey(temp.SNCode))
                            {
                                // Deleted rows are appended, not removed, so the persister can
                                // remove the stored record.
                                temp.Status = DTOStatus.Deleted;
                                // Binds of a dropped serial are loaded with the client line's ID
                                // and all marked Deleted.
                                setSnBindsInfoState(temp, transfDetail.ID, dto.BusinessType.Code);
                                if (detail.SNObject != null)
                                {
                                    // Appends to the client's SNObject list, which was assigned to
                                    // detail above.
                                    detail.SNObject.SnAccountDetails.Add(temp);
                                }
                                else
                                {
                                    SnAccountDTO sns = new SnAccountDTO();
                                    detail.SNObject = sns;
                                    // Reached when the client sent no serial rows for a line that
                                    // had stored ones. Every stored serial then ends up Deleted.
                                    detail.SNObject.SnAccountDetails.Add(temp);
                                }
                            }
                        }
                    }
                    else
                    {
                        SnAccountDTO sns = new SnAccountDTO();
                        foreach (var bind in oldSns)
                        {
                            var obj = bind.Value;
                            // Each stored serial is marked Deleted and its binds are loaded and
                            // marked Deleted as well.
                            obj.Status = DTOStatus.Deleted;
                            setSnBindsInfoState(obj, transfDetail.ID, dto.BusinessType.Code);
                            sns.SnAccountDetails.Add(obj);
                        }
                        // The new SNObject holds only Deleted rows.
                        detail.SNObject = sns;
                    }
                }


                // Kept lines and new lines are added in client order. Deleted lines follow after
                // this loop.
                dto.ManufactureReportDetails.Add(detail);
            }

            //删除底层明细
            if (opt != null && int.Parse(opt.ToString()) == 1)
            {
                var sql = $"SELECT id FROM dbo.MP_ManufactureReport_b WHERE IdManufactureReportDTO = '{EscapeSql(transfDTO.ID)}'";
                var table = DBSessionFactory.getUserCtrlTranSession().findTable(sql);
                // Each stored line id is lower-cased as it is read, to compare with detailIds.
                foreach (DataRow row in table.DataTable.Rows)
                {
                    oldDetailIds.Add(row["id"].ToString().ToLower());
                }
                foreach (var detailID in oldDetailIds)
                {
                    if (!(detailIds.Contains(detailID)))
                    {
                        var detail = manufactureReportBP.FindDetailById(detailID);
                        // The deleted line is the stored version, loaded by id, not any client
                        // copy.
                        detail.Status = DTOStatus.Deleted;

                        foreach (var snAccountDetail in detail.ManufactureReportTeamDetails)
                        {
                            // Each team detail of the deleted line is marked Deleted along with
                            // it.
                            snAccountDetail.Status = DTOStatus.Deleted;
                        }

                        // Serials of the deleted line are looked up by the line id exactly as read
                        // from the table.
                        List<SnAccountDetailDTO> oldSn = new List<SnAccountDetailDTO>();
                        var idVoucherType = (SCMVoucherType.GetVoucherType(VoucherTypeConst.VchCode_ManufactureReport) as EAP.Domains.DTO).ID;
                        oldSn = (ServiceFactory.getService() as ST.Interface.ISerialNumber).GetSnList(idVoucherType.ToString(), detailID);

                        // A deleted line with no serials keeps whatever SNObject the stored line
                        // had.
                        if (oldSn.Count > 0)
                        {
                            foreach (var temp in oldSn)
                            {
                                temp.Status = DTOStatus.Deleted;
                                // Binds of each serial are loaded by that line id and marked
                                // Deleted.
                                setSnBindsInfoState(temp, detailID, dto.BusinessType.Code);
                            }
                            SnAccountDTO sns = new SnAccountDTO();
                            sns.SnAccountDetails = oldSn;
                            // The deleted line's SNObject is replaced by one that holds only its
                            // serials, each of them Deleted.
                            detail.SNObject = sns;
                        }

                        dto.ManufactureReportDetails.Add(detail);
                    }
                }
            }
            // Team persons are split into team rows before totals are calculated, so the sums
            // include them.
            new SplitTeamPersonDetailProcessor(new Dictionary<string, object> { { "dto", dto } }).Execute();

            //计算合计信息
            IVoucherService voucherService = ServiceFactory.getService() as IVoucherService;
            // Flags the calculation to also refresh reference-based values, then totals are
            // calculated over all lines, including the deleted ones appended above.
            dto.SetDynamicFieldValue("_CalculteAARef", true);
            voucherService.Caculate("ManufactureReport", dto);

            //设置数量 与 转换率 计算无关的字段
            dto.SetFieldValue(ManufactureReportDTO.AttributeFields.QuantitySubmit, transfDTO.GetDynamicFieldValue(ManufactureReportDTO.AttributeFields.QuantitySubmit));
            // The client sends these flags as dynamic fields. On the rebuilt report they are
            // written with SetFieldValue, after totals are done.
            dto.SetFieldValue(ManufactureReportDTO.AttributeFields.SourceQuantitySubmit, transfDTO.GetDynamicFieldValue(ManufactureReportDTO.AttributeFields.SourceQuantitySubmit));
            dto.SetFieldValue(ManufactureReportDTO.AttributeFields.PriceSubmit, transfDTO.GetDynamicFieldValue(ManufactureReportDTO.AttributeFields.PriceSubmit));

            return dto;
        }

        /// <summary>
        /// Doubles single quotes for SQL literals. A null value gives null.
        /// </summary>
        private static string EscapeSql(object value)
        {
            // Example: ab'c becomes ab''c, which reads back as ab'c inside a quoted SQL literal.
            return value?.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Loads the trace binds of a product serial and marks them all Deleted. The last argument
        /// to the lookup is true only for PO01/PO02.
        /// </summary>
        private void setSnBindsInfoState(SnAccountDetailDTO snAccountDetailDTO, object detailId, string busiTypeCode)
        {
            List<SnAccountDetailTraceBindDTO> bindDTOs = new List<SnAccountDetailTraceBindDTO>();
            var serialNumberService = ServiceFactory.getService() as ST.Interface.ISerialNumber;
            if (busiTypeCode.Equals("PO01") || busiTypeCode.Equals("PO02"))
            {
                bindDTOs = serialNumberService.GetBindIByProductSerialNumberId(VoucherTypeConst.VchCode_ManufactureReport, detailId, snAccountDetailDTO.IdSerialNumber, true);
            }
            else
            {
                bindDTOs = serialNumberService.GetBindIByProductSerialNumberId(VoucherTypeConst.VchCode_ManufactureReport, detailId, snAccountDetailDTO.IdSerialNumber, false);
            }
            // With no stored binds, the serial's own bind list is left as it was.
            if (bindDTOs.Count > 0)
            {
                foreach (var temp in bindDTOs)
                {
                    temp.Status = DTOStatus.Deleted;
                }
                // The stored binds, now Deleted, replace whatever binds the serial carried before.
                snAccountDetailDTO.SnAccountDetailTraceBinds = bindDTOs;
            }
        }
        /// <summary>
        /// 暂时处理
        /// </summary>
        /// <param name="snBinds"></param>
        private void synBindInventoryInfo(List<SnAccountDetailTraceBindDTO> snBinds)
        {
            // Each bind with an InventoryId gets its Inventory loaded. Each bind with a
            // SerialNumberId gets its SerialNumber loaded.
            foreach (var temp in snBinds)
            {
                if (temp.InventoryId != null)
                {
                    // The service is looked up again for every bind that needs it.
                    var accInventoryService = ServiceFactory.getService() as Ufida.T.AA.Interface.IInventoryService;
                    temp.Inventory = accInventoryService.FindById(temp.InventoryId);
                }
                if (temp.SerialNumberId != null)
                {
                    var snService = ServiceFactory.getService() as ST.Interface.ISerialNumber;
                    temp.SerialNumber = snService.FindIdBySerialNumberId(temp.SerialNumberId?.ToString());
                }
            }
        }

        private void SaveManufactureReportDTO(ManufactureReportDTO manufactureReportDTO)
        {
            VoucherSubmitManage<ManufactureReportDTO> voucherSubmit;
            //新建、修改保存单据信息
            var manufactureOrderBP = new ManufactureReportBP();

            // CallFromMB is set before Update/Create so the shared report logic can tell the call
            // came from the mobile client.
            manufactureReportDTO.SetFieldValue("CallFromMB", true);

            // The conversion marks an edited report Unchanged, so it is updated here. A report
            // with any other status is created.
            if (manufactureReportDTO.Status == DTOStatus.Unchanged)
            {//修改
                try
                {
                    manufactureOrderBP.Update(manufactureReportDTO);
                }
                catch (PlatformException pe)
                {
                    // DTOManage1005 during update becomes a voucher-changed error carrying the
                    // report ID.
                    if (pe.ErrorCode == "DTOManage1005")
                    {
                        // Only DTOManage1005 is translated here. Any other platform error,
                        // including DTOManage1004, reaches the caller as it is.
                        var be = new BusinessException();
                        be.ErrorCode = "UA_Common_Biz_Voucher_007";

                        if (manufactureReportDTO.ID != null)
                        {
                            // The ID is attached only when it is present.
                            be.Data.Add("ID", manufactureReportDTO.ID);
                        }
                        throw be;
                    }
                    else
                    {
                        throw pe;
                    }
                }
            }
            else
            {//新增
                manufactureOrderBP.Create(manufactureReportDTO);
                // A new report's transaction is committed before submission, so the record exists
                // even if the submit then fails.
                ServiceMethodResvol.UserCtrlCommitTrans();
            }

            //发送审批流消息服务
            var sendMessageService = ServiceFactory.getService() as IVoucherMessageRule;
            // Read from the converted report's dynamic fields.
            object SelNextNodeID = manufactureReportDTO.GetDynamicFieldValue("SelNextNodeID");
            // Without a chosen next node, a submit message is sent and the workflow picks the
            // node. With one, the client's node id is passed and no message is sent here.
            if (SelNextNodeID == null || string.IsNullOrEmpty(SelNextNodeID.ToString()))
            {
                sendMessageService.SendMessage("MR10", SendState.Submit, manufactureReportDTO);
                // 单据提交
                voucherSubmit = new VoucherSubmitManage<ManufactureReportDTO>(VoucherTypeConst.VchCode_ManufactureReport, manufactureReportDTO);
            }
            else
            {
                //前端指定传id过来
                voucherSubmit = new VoucherSubmitManage<ManufactureReportDTO>(VoucherTypeConst.VchCode_ManufactureReport, manufactureReportDTO, SelNextNodeID.ToString());
            }
            // Submit runs after the create or update above, on the same converted report.
            try
            {
                voucherSubmit.Submit();
            }
            catch (BusinessException ex)
            {
                //捕获提示选择下一节点异常
                if (ex.ErrorCode == "WF_MoreNextNodeException")
                {
                    // WF_MoreNextNodeException is replaced by EXWF0001, which carries the report's
                    // ID and DocCode.
                    throw new BusinessException()
                    {
                        ErrorCode = "EXWF0001",
                        Data =
                    {
                        {"ID",manufactureReportDTO.ID.ToString()},
                        {"DocCode", manufactureReportDTO.Code.ToString()}
                    }
                    };
                }
                else
                {
                    // Any other business error from Submit is rethrown unchanged.
                    throw ex;
                }
            }
            // Both blocks below throw after a successful save and submit. The thrown exception
            // carries the message built from the dictionary, plus the report's ID and code.
            if (manufactureReportDTO.GetDynamicFieldValue("AutoGenerateProductReceive") != null)
            {
                // A value of any other type gives null through as, and that null is passed on to
                // the message builder.
                var dic = manufactureReportDTO.GetDynamicFieldValue("AutoGenerateProductReceive") as Dictionary<string, int>;
                string dicValue = manufactureOrderBP.GetAutoGenerateVoucherReturnMessage(dic);
                throw new BusinessException("MP_ManufactureReportAutoGenerateMBMessage", dicValue)
                {
                    Data =
                    {
                        {"ID",manufactureReportDTO.ID.ToString()},
                        {"DocCode", manufactureReportDTO.Code.ToString()}
                    }
                };
            }
            // Checked only when the first block did not throw, so at most one of the two messages
            // reaches the client.
            if (manufactureReportDTO.GetDynamicFieldValue("IsProcessAutoQualityInspect") != null)
            {
                var dic1 = manufactureReportDTO.GetDynamicFieldValue("IsProcessAutoQualityInspect") as Dictionary<string, int>;
                string dicValue = manufactureOrderBP.GetAutoGenerateVoucherReturnMessage(dic1);
                throw new BusinessException("MP_ManufactureReportAutoGenerateMBMessage", dicValue)
                {
                    Data =
                    {
                        {"ID",manufactureReportDTO.ID.ToString()},
                        {"DocCode", manufactureReportDTO.Code.ToString()}
                    }
                };
            }
        }

        /// <summary>
        /// 获取工价
        /// </summary>
        /// <returns></returns>
        public List<ManufactureReportDetailDTO> GetLabourPrice(GetLaborPriceParam getLaborPriceParam)
        {
            //先把界面上的子单位转换率完成赋值
            foreach (var manufactureReportDetailDTO in getLaborPriceParam.DetailList)
            {
                // The line's sub-unit switch is copied onto its process first, because pricing
                // reads it from the process.
                manufactureReportDetailDTO.Process.IsUseProcessSubunit = manufactureReportDetailDTO.IsUseProcessSubUnit;
            }

            // Filled by the price lookup. Any non-empty code skips both result blocks, so the
            // method returns an empty list.
            string errorCode = null;
            // Lines returned to the caller, in the order of the input list.
            var detailDTOs = new List<ManufactureReportDetailDTO>();
            // The request carries the whole input list under CanLaborPriceList to the work-amount
            // block run later.
            Request request = new Request();
            // Used to load each line's order detail, including its process rows and Idbom.
            ManufactureOrderBP manufactureOrderBP = new ManufactureOrderBP();
            Dictionary<int, ManufactureOrderDetailDTO> odermDic = new Dictionary<int, ManufactureOrderDetailDTO>();

            ((Dictionary<string, object>)request.Param)["CanLaborPriceList"] = getLaborPriceParam.DetailList;
            // Price results. The price helper fills this list through ref.
            IList<LabourPriceSettingDTO> labourPriceSettingDTOs = new List<LabourPriceSettingDTO>();

            bool needGetLaborPrice = false;
            ManufactureOrderDetailDTO orderDTO = null;

            // Lines that need a price lookup. Lines priced from the order and lines with no
            // matching process detail are left out.
            List<ManufactureReportDetailDTO> canLaborDetailDTOs = new List<ManufactureReportDetailDTO>();
            foreach (var detailDTO in getLaborPriceParam.DetailList)
            {
                // Reset for each line, so a decision for one line never carries over to the next.
                needGetLaborPrice = false;
                //拿到工序汇报单的子表对应的生产订单子表对应的工序详细信息
                int manufactureOrderDetailId = Convert.ToInt32(detailDTO.ManufactureOrderDetailId);
                if (odermDic.ContainsKey(manufactureOrderDetailId))
                {
                    orderDTO = odermDic[manufactureOrderDetailId];
                }
                else
                {
                    orderDTO = manufactureOrderBP.FindDetailById(manufactureOrderDetailId);
                }

                // Convert.ToInt32 of a null id gives 0, which matches no process detail.
                int manufactureOrderProcessDetailId = Convert.ToInt32(detailDTO.ManufactureOrderProcessDetailId);
                var orderProcessDetail =
                    orderDTO.ManufactureOrderProcessDetails.FirstOrDefault(
                        item => Convert.ToInt32(item.ID) == manufactureOrderProcessDetailId);

                // A line whose process detail is not on the order gets no lookup. It is returned
                // only if another line shares its process detail id.
                if (orderProcessDetail != null)
                {
                    // A missing id counts as 0 on both sides. The person, team and workshop checks
                    // below also require the line to send an id.
                    int orderProcessDetailTeamId = orderProcessDetail.IdProcessTeam == null
                        ? 0
                        : Convert.ToInt32(orderProcessDetail.IdProcessTeam);
                    int orderProcessDetailPersonId = orderProcessDetail.Idperson == null
                        ? 0
                        : Convert.ToInt32(orderProcessDetail.Idperson);
                    int detailTeamPersonId = detailDTO.ProcessTeam == null ||
                        detailDTO.ProcessTeam.ID == null || string.IsNullOrEmpty(detailDTO.ProcessTeam.ID.ToString())
                        ? 0
                        : Convert.ToInt32(detailDTO.ProcessTeam.ID);
                    int detailPersonId = detailDTO.Person == null ||
                        detailDTO.Person.ID == null || string.IsNullOrEmpty(detailDTO.Person.ID.ToString())
                        ? 0
                        : Convert.ToInt32(detailDTO.Person.ID);
                    int orderProcessDetailWorkShopId = orderProcessDetail.Iddepartment == null
                        ? 0
                        : Convert.ToInt32(orderProcessDetail.Iddepartment);
                    int detailWorkShopId = detailDTO.WorkShop == null ||
                        detailDTO.WorkShop.ID == null || string.IsNullOrEmpty(detailDTO.WorkShop.ID.ToString())
                        ? 0
                        : Convert.ToInt32(detailDTO.WorkShop.ID);
                    int orderProcessDetailEquipmentId = orderProcessDetail.IdEquipment == null
                        ? 0
                        : Convert.ToInt32(orderProcessDetail.IdEquipment);
                    int detailEquipmentId = detailDTO.Equipment == null ||
                        detailDTO.Equipment.ID == null || string.IsNullOrEmpty(detailDTO.Equipment.ID.ToString())
                        ? 0
                        : Convert.ToInt32(detailDTO.Equipment.ID);
                    // Changing the voucher date or salary type always forces a price lookup.
                    if (getLaborPriceParam.FromAction == "VoucherDate")
                    {
                        needGetLaborPrice = true;
                    }
                    else if (getLaborPriceParam.FromAction == "SalaryType")
                    {
                        needGetLaborPrice = true;
                    }
                    else if (detailDTO.Person != null && detailDTO.Person.ID != null &&
                        orderProcessDetailPersonId != detailPersonId)
                    {
                        // The checks run in order and the first one that holds wins. Voucher date
                        // and salary-type actions come first, then person, team, workshop and
                        // equipment, then a missing base price.
                        needGetLaborPrice = true;
                    }
                    else if (detailDTO.ProcessTeam != null && detailDTO.ProcessTeam.ID != null &&
                        orderProcessDetailTeamId != detailTeamPersonId)
                    {
                        // A team differing from the order's process team forces a lookup.
                        needGetLaborPrice = true;
                    }
                    else if (detailDTO.WorkShop != null && detailDTO.WorkShop.ID != null &&
                        orderProcessDetailWorkShopId != detailWorkShopId)
                    {
                        // A workshop differing from the order's department forces a lookup.
                        needGetLaborPrice = true;
                    }
                    else if (orderProcessDetailEquipmentId != detailEquipmentId)
                    {
                        // Example: order equipment 7 and no equipment on the line compare 7 with
                        // 0, so a lookup is needed.
                        needGetLaborPrice = true;
                    }
                    else if (orderProcessDetail.BaseWorkPrice == null || orderProcessDetail.BaseWorkPrice == 0)
                    {
                        // An order process with no base price, or a zero one, always needs a
                        // lookup.
                        needGetLaborPrice = true;
                    }

                    // Order prices are used only when the line has no labour price yet. The flag
                    // false marks the line to skip the price-setting results below.
                    if (!needGetLaborPrice)
                    {
                        // A line that already has a labour price goes on to the lookup, even when
                        // it matches the order.
                        if (detailDTO.LabourPrice == null)
                        {
                            detailDTO.ProcessSubUnitLabourPrice = orderProcessDetail.ProcessSubUnitWorkPrice;
                            detailDTO.LabourPrice = orderProcessDetail.BaseWorkPrice;
                            detailDTO.SetDynamicFieldValue("needGetLaborPrice", needGetLaborPrice);
                            continue;
                        }
                    }

                    // The order line's Idbom value goes with the line under IdbomForLaborPrice.
                    detailDTO.SetDynamicFieldValue("IdbomForLaborPrice", orderDTO.Idbom);
                    // Keeps the first ten characters of the voucher date string for the price
                    // lookup. A shorter string makes Substring throw.
                    detailDTO.SetDynamicFieldValue("VoucherDateForLabourPricing", getLaborPriceParam.VoucherDate.Substring(0, 10));
                    canLaborDetailDTOs.Add(detailDTO);
                }
            }

            var priceHelper = ServiceFactory.getService() as IPriceHelper<ManufactureReportDetailDTO, LabourPriceSettingDTO>;
            // The helper fills labourPriceSettingDTOs and errorCode through ref.
            priceHelper.GetPriceFromPriceSetting(canLaborDetailDTOs, "MBManufactureReportDetailPrice", ref labourPriceSettingDTOs, ref errorCode);

            // Results are applied only when no error code came back. Found prices go onto the
            // source line's dynamic fields.
            if (string.IsNullOrEmpty(errorCode))
            {
                foreach (var labourPriceSettingDTO in labourPriceSettingDTOs)
                {
                    // Each result points back to the input line it was made for, stored under
                    // SourceDetailDTO. A result without one is ignored.
                    var sourceDetail = labourPriceSettingDTO.GetDynamicFieldValue("SourceDetailDTO") as EAP.Domains.DTO;

                    if (sourceDetail != null)
                    {
                        if (labourPriceSettingDTO.IsGetLabourPrice)
                        {
                            // A found price and its source type are written as dynamic fields on
                            // that input line.
                            sourceDetail.SetDynamicFieldValue(ManufactureReportDetailDTO.AttributeFields.LaborPrice, labourPriceSettingDTO.LabourPrice);
                            sourceDetail.SetDynamicFieldValue(ManufactureReportDetailDTO.AttributeFields.TypeOfLabourPriceSource,
                                labourPriceSettingDTO.TypeOfLabourPriceSource);
                        }
                    }
                }
            }

            // The work-amount block runs over the whole input list in request.Param, whether or
            // not a price was found or an error came back.
            var codeblock = new ReCalculateWorkAmountByLaborPriceSettingBlock();

            codeblock.Execute(request);
            if (string.IsNullOrEmpty(errorCode))
            {
                // Lines priced from the order are returned as they are. The others are matched to
                // a price result by order process detail id, and the first match wins.
                foreach (var inputDetailDTO in getLaborPriceParam.DetailList)
                {
                    // The bool cast needs a bool value, which is what the order-price step above
                    // stores.
                    if (inputDetailDTO.GetDynamicFieldValue("needGetLaborPrice") != null && (bool)inputDetailDTO.GetDynamicFieldValue("needGetLaborPrice") == false)
                    {
                        detailDTOs.Add(inputDetailDTO);
                        continue;
                    }

                    LabourPriceSettingDTO setLabourPriceSettingDTO = null;
                    // A linear search for each line. The first result with the same order process
                    // detail id is used, so two lines on one process share a result.
                    foreach (var labourPriceSettingDTO in labourPriceSettingDTOs)
                    {
                        if ((labourPriceSettingDTO.GetDynamicFieldValue("SourceDetailDTO")
                                as ManufactureReportDetailDTO).ManufactureOrderProcessDetailId == inputDetailDTO.ManufactureOrderProcessDetailId)
                        {
                            setLabourPriceSettingDTO = labourPriceSettingDTO;
                            break;
                        }
                    }
                    if (setLabourPriceSettingDTO != null)
                    {
                        // The line returned is the one stored on the matched result under
                        // SourceDetailDTO.
                        var detail = setLabourPriceSettingDTO.GetDynamicFieldValue("SourceDetailDTO")
                                as ManufactureReportDetailDTO;

                        // When no price was found, the line's price strategy is cleared so a stale
                        // strategy is not shown.
                        if (!setLabourPriceSettingDTO.IsGetLabourPrice)
                        {
                            // 【使用工价策略的情况】没取到工价策略时要清空工价策略
                            detail.PriceStrategyTypeId = null;
                            // The id and the name are both cleared.
                            detail.PriceStrategyTypeName = null;
                        }

                        detailDTOs.Add(detail);
                    }
                }
            }
            return detailDTOs;
        }

        /// <summary>
        /// 获取工价给模板引擎
        /// </summary>
        /// <param name="getLaborPriceParam"></param>
        /// <returns></returns>
        public List<Dictionary<string, object>> GetDateTemplateLabourPrice(GetLaborPriceParam getLaborPriceParam)
        {
            // Uses the same piecework and inspection rule as the PO01 branch of the save path, but
            // applies it to all returned lines.
            var detailDTOs = GetLabourPrice(getLaborPriceParam);
            // 【生工汇报移动端】根据合格品要求和工价计件依据计算金额字段置空
            foreach (var detailDTO in detailDTOs)
            {
                // Reset for each line.
                bool isNotCalOrigTaxAmount = false;
                if (detailDTO.IsFirstQualityInspection
                         && detailDTO.FirstQualityInspectionState != null
                         && detailDTO.FirstQualityInspectionState.Code == "00"
                         && detailDTO.PieceworkBasis != null
                         && detailDTO.PieceworkBasis.Code == "01")
                {
                    isNotCalOrigTaxAmount = true;
                }

                if (detailDTO.IsProcessQualityInspection
                     && detailDTO.PieceworkBasis != null
                     && detailDTO.PieceworkBasis.Code == "01")
                {
                    isNotCalOrigTaxAmount = true;
                }

                if (isNotCalOrigTaxAmount)
                {
                    // All four amount fields are nulled when either condition holds.
                    detailDTO.Amount = null;
                    detailDTO.OrigTaxAmount = null;
                    detailDTO.OrigDiscountAmount = null;
                    detailDTO.OrigTax = null;
                }
            }
            return GetManufactureReportDetailsDataTemplate(detailDTOs);
        }

        /// <summary>
        /// Wraps the lines in an empty head, because the data template service works on whole
        /// reports.
        /// </summary>
        private List<Dictionary<string, object>> GetManufactureReportDetailsDataTemplate(List<ManufactureReportDetailDTO> detailDTO)
        {
            // The head carries nothing but these lines.
            ManufactureReportDTO manufactureReportDTO = new ManufactureReportDTO();
            manufactureReportDTO.ManufactureReportDetails = detailDTO;
            // Only the ManufactureReportDetails entry of the template data is returned. The as
            // cast gives null if that entry has another type.
            return GetManufactureReportDataTemplate(manufactureReportDTO)["ManufactureReportDetails"] as List<Dictionary<string, object>>;
        }
        private Dictionary<string, object> GetManufactureReportDataTemplate(ManufactureReportDTO dto)
        {
            var dataTemplateService = ServiceFactory.getService() as IDataTemplateService;
            // Template data is built for the manufacture report voucher type.
            return dataTemplateService.GetData(VoucherTypeConst.VchCode_ManufactureReport, dto);
        }

        /// <summary>
        /// Resolves a serial row's references from their ids. Dates printing as 0001-01-01 are
        /// reset to DateTime.MinValue.
        /// </summary>
        public void synSerinumData(SnAccountDetailDTO snAccountDetail)
        {
            // Each reference is loaded only when its id is set. A null id leaves the existing
            // object on the row.
            if (snAccountDetail.IdWarehouse != null)
            {
                var service = ServiceFactory.getService() as IWarehouseService;
                snAccountDetail.Warehouse = service.FindById(snAccountDetail.IdWarehouse);
            }
            if (snAccountDetail.IdPartner != null)
            {
                var service = ServiceFactory.getService() as IPartnerService;
                snAccountDetail.Partner = service.FindById(snAccountDetail.IdPartner);
            }
            if (snAccountDetail.IdProject != null)
            {
                var service = ServiceFactory.getService() as IProjectService;
                snAccountDetail.Project = service.FindById(snAccountDetail.IdProject);
            }
            if (snAccountDetail.IdDepartment != null)
            {
                var service = ServiceFactory.getService() as IDepartmentService;
                snAccountDetail.Department = service.FindById(snAccountDetail.IdDepartment);
            }
            if (snAccountDetail.IdUnit != null)
            {
                var service = ServiceFactory.getService() as IUnitService;
                snAccountDetail.Unit = service.FindById(snAccountDetail.IdUnit);
                // The second unit is resolved only when the first unit id is also present.
                if (snAccountDetail.IdUnit2 != null)
                {
                    // Uses the same unit service that loaded the first unit.
                    snAccountDetail.Unit2 = service.FindById(snAccountDetail.IdUnit2);
                }
            }
            if (snAccountDetail.IdInventory != null)
            {
                var service = ServiceFactory.getService() as IInventoryService;
                snAccountDetail.Inventory = service.FindById(snAccountDetail.IdInventory);
            }
            if (TPDateTime.ToString(snAccountDetail.ProductionDate).Equals("0001-01-01")) { snAccountDetail.ProductionDate = DateTime.MinValue; }
            if (TPDateTime.ToString(snAccountDetail.ExpiryDate).Equals("0001-01-01")) { snAccountDetail.ExpiryDate = DateTime.MinValue; }
            if (TPDateTime.ToString(snAccountDetail.MadeDate).Equals("0001-01-01")) { snAccountDetail.MadeDate = DateTime.MinValue; }

            // The three SerialNumber dates get the same reset, each guarded by its own null check
            // on SerialNumber.
            if (snAccountDetail.SerialNumber != null) { if (TPDateTime.ToString(snAccountDetail.SerialNumber.LatestVoucherTime).Equals("0001-01-01")) { snAccountDetail.SerialNumber.LatestVoucherTime = DateTime.MinValue; } }
            if (snAccountDetail.SerialNumber != null) { if (TPDateTime.ToString(snAccountDetail.SerialNumber.ProductionDate).Equals("0001-01-01")) { snAccountDetail.SerialNumber.ProductionDate = DateTime.MinValue; } }
            if (snAccountDetail.SerialNumber != null) { if (TPDateTime.ToString(snAccountDetail.SerialNumber.ExpiryDate).Equals("0001-01-01")) { snAccountDetail.SerialNumber.ExpiryDate = DateTime.MinValue; } }
        }

        /// <summary>
        /// Throws SCM_SN010014 listing serials repeated among rows not marked Deleted. By default a
        /// duplicate means the same code, inventory and order process; for "In" rows without
        /// inventory-unique serials, the code alone counts.
        /// </summary>
        protected virtual void CheckRepeat(List<SnAccountDetailDTO> snAccDetailDtos)
        {
            // Rows marked Deleted are removed first, so they can never be reported as duplicates.
            var repetDtos = snAccDetailDtos?.Where(t => t.Status != DTOStatus.Deleted);
            if (repetDtos.IsNullOrEmpty()) return;
            // Anonymous types compare by all three values. A1 on inventory 5 at process 9 and A1
            // on inventory 5 at process 10 are therefore not duplicates.
            Func<SnAccountDetailDTO, object> selectPattern = e => new
            {
                SNCode = e.SNCode,
                Inventory = e.IdInventory?.ToString(),
                MODetailProcessID = e.MODetailProcessID?.ToString()
            };
            // Only the first row's VNature decides the grouping for the whole list.
            if (repetDtos.First().VNature == "In" && !SCMOption.IsSerialNumberInvUniqueness)
            {
                // With the code alone as the key, A1 on two different inventories counts as a
                // duplicate.
                selectPattern = e => e.SNCode;
            }
            // Every row of a group with two or more rows is kept, so both copies of a duplicate
            // appear in the message.
            IEnumerable<SnAccountDetailDTO> repetLst = repetDtos.GroupBy(selectPattern).Where(t => t.Count() > 1).SelectMany(x => x);
            if (repetLst.IsNullOrEmpty()) return;
            // Duplicates are reported per line and inventory, each group on its own line of the
            // message.
            var repetDtoByIventory = repetLst.GroupBy(x => GetHeaderMsg(x.LineNo, x.Inventory.Code, x.Inventory.Name));
            var messageFinial = new StringBuilder();
            foreach (var datalst in repetDtoByIventory)
            {
                // Each group's header comes from GetHeaderMsg, followed by its serial codes joined
                // with commas.
                messageFinial.Append(datalst.Key);
                messageFinial.Append("[序列号](" + string.Join(",", datalst.Select(x => x.SNCode)) + ")");
                messageFinial.Append("<br/>");
            }
            throw new BusinessException("SCM_SN010014", messageFinial.ToString());
        }

        /// <summary>
        /// Example: line "3", code "A1", name "Bolt" gives "[第3行]:存货(A1)[Bolt]". An empty line
        /// number drops the prefix.
        /// </summary>
        protected string GetHeaderMsg(string lineNo, string inventoryCode, string inventoryName)
        {
            var lineNoStr = lineNo.IsNullOrEmpty() ? "" : "[第" + lineNo + "行]:";
            lineNoStr += "存货(" + inventoryCode + ")[" + inventoryName + "]";
            return lineNoStr;
        }

        /// <summary>
        /// Merges a serial's client trace binds with the stored ones. Matching entries become
        /// Unchanged, new ones New, and stored ones the client dropped are appended as Deleted. No
        /// client binds means every stored bind is deleted.
        /// </summary>
        public void setSnAccountDetailBindsInfo(SnAccountDetailDTO snAccountDetail, object reportdetailId)
        {
            var serialNumberService = ServiceFactory.getService() as ST.Interface.ISerialNumber;
            // Stored binds are always read with true as the last argument here, whatever the
            // business type. setSnBindsInfoState uses false for types other than PO01 and PO02.
            List<SnAccountDetailTraceBindDTO> bindDTOs = new List<SnAccountDetailTraceBindDTO>();
            // 委外加工也查询的是真实的信息
            bindDTOs = serialNumberService.GetBindIByProductSerialNumberId(VoucherTypeConst.VchCode_ManufactureReport, reportdetailId, snAccountDetail.IdSerialNumber, true);
            if (snAccountDetail.SnAccountDetailTraceBinds == null || snAccountDetail.SnAccountDetailTraceBinds.Count < 1)
            {
                // With no client binds and none stored, the serial's bind list is left as it was.
                if (bindDTOs.Count > 0)
                {
                    List<SnAccountDetailTraceBindDTO> source = new List<SnAccountDetailTraceBindDTO>();
                    foreach (var temp in bindDTOs)
                    {
                        temp.Status = DTOStatus.Deleted;
                        source.Add(temp);
                    }
                    snAccountDetail.SnAccountDetailTraceBinds = source;
                }
            }
            else
            {
                if (snAccountDetail.SnAccountDetailTraceBinds != null && snAccountDetail.SnAccountDetailTraceBinds.Count > 0)
                {
                    //查询库里记录的绑定买点，加入字典里，供后续使用
                    Dictionary<string, SnAccountDetailTraceBindDTO> sndictLocal = new Dictionary<string, SnAccountDetailTraceBindDTO>();
                    Dictionary<string, SnAccountDetailTraceBindDTO> sndictLocalBatch = new Dictionary<string, SnAccountDetailTraceBindDTO>();
                    // Stored binds are keyed by SNCode, or by Batch when there is no SNCode.
                    // Duplicate keys make Dictionary.Add throw.
                    foreach (var localBind in bindDTOs)
                    {
                        // A stored bind with neither SNCode nor Batch goes into neither
                        // dictionary, so it is never marked Deleted.
                        if (localBind.SNCode != null)
                        {
                            sndictLocal.Add(localBind.SNCode, localBind);
                        }
                        else if (localBind.Batch != null)
                        {
                            sndictLocalBatch.Add(localBind.Batch, localBind);
                        }
                    }
                    List<string> sndictServer = new List<string>();
                    List<string> sndictServerBatch = new List<string>();
                    // A client bind with neither SNCode nor Batch keeps the status it was sent
                    // with.
                    foreach (var temp in snAccountDetail.SnAccountDetailTraceBinds)
                    {
                        if (temp.SNCode != null)
                        {
                            sndictServer.Add(temp.SNCode);
                            if (sndictLocal.ContainsKey(temp.SNCode))
                            {
                                temp.Status = DTOStatus.Unchanged;
                            }
                            else
                            {
                                temp.Status = DTOStatus.New;
                            }
                        }
                        else if (temp.Batch != null)
                        {
                            sndictServerBatch.Add(temp.Batch);
                            if (sndictLocalBatch.ContainsKey(temp.Batch))
                            {
                                temp.Status = DTOStatus.Unchanged;
                            }
                            else
                            {
                                temp.Status = DTOStatus.New;
                            }
                        }
                    }
                    // Deleted stored binds are appended to the client's list itself, after the
                    // client's own entries.
                    foreach (var temp in sndictLocal)
                    {
                        if (!sndictServer.Contains(temp.Key))
                        {
                            var bindDTO = temp.Value;
                            bindDTO.Status = DTOStatus.Deleted;
                            snAccountDetail.SnAccountDetailTraceBinds.Add(bindDTO);
                        }
                    }
                    foreach (var temp in sndictLocalBatch)
                    {
                        if (!sndictServerBatch.Contains(temp.Key))
                        {
                            var bindDTO = temp.Value;
                            bindDTO.Status = DTOStatus.Deleted;
                            snAccountDetail.SnAccountDetailTraceBinds.Add(bindDTO);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取移动端工序汇报单
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Dictionary<string, object> GetManufactureReportDTO(string ID)
        {
            // Loads a report for the mobile client, adding grouping keys, serials, trace binds,
            // source quantities, rights, unit sources and the attachment count.
            MBContexDTO contextDTO = new MBContexDTO();
            // The whole stored report is loaded by ID, and the loop below works on its lines.
            ManufactureReportDTO manufactureReportDTO = new ManufactureReportBP().FindById(ID);
            // groupkey joins order code, order detail and order process ids with "_". A null field
            // adds only "_", so "A1", 5, null gives "A1_5__".
            string[] groupKeyFields = new string[] { "ManufactureOrderCode", "ManufactureOrderDetailId", "ManufactureOrderProcessDetailId" };
            // The merge key also takes the workshop, team, person, partner, outsourcing department
            // and outsourcing person ids, and ends with the distribution flag.
            string[] mergeGroupKeyFields = new string[] { "ManufactureOrderCode", "ManufactureOrderDetailId", "ManufactureOrderProcessDetailId", "IdWorkShop", "IdProcessTeam", "IdPerson", "IdPartner", "IdOutSourceDepartment", "IdOutSourcePerson", "IsDistributionByQuantity" };

            foreach (var detail in manufactureReportDTO.ManufactureReportDetails)
            {
                //分组键
                string groupKey = "";
                string mergeGroupKey = "";
                for (int i = 0; i < groupKeyFields.Length; i++)
                {
                    var value = detail.GetFieldValue(groupKeyFields[i]);
                    if (value == null)
                    {
                        groupKey += "_";
                    }
                    else
                    {
                        groupKey = groupKey + value.ToString() + "_";
                    }
                }
                detail.SetDynamicFieldValue("groupkey", groupKey);

                //合并分组键
                for (int i = 0; i < mergeGroupKeyFields.Length; i++)
                {
                    var value = detail.GetFieldValue(mergeGroupKeyFields[i]);
                    // In mergegroupkey the distribution flag combines with the team person.
                    // Without a team person it adds "__"; with quantity distribution it adds
                    // "_DistributionByQuantity_"; otherwise it adds the team person text.
                    if (mergeGroupKeyFields[i].Equals("IsDistributionByQuantity"))
                    {
                        // Example: False with team person T1 adds False_T1_, and True with a team
                        // person adds True_DistributionByQuantity_.
                        if (string.IsNullOrWhiteSpace(detail.TeamPerson))
                        {
                            mergeGroupKey = mergeGroupKey + value.ToString() + "__";
                        }
                        else if (bool.Parse(value.ToString()))
                        {
                            mergeGroupKey = mergeGroupKey + value.ToString() + "_DistributionByQuantity_";
                        }
                        else
                        {
                            mergeGroupKey = mergeGroupKey + value.ToString() + "_" + detail.TeamPerson + "_";
                        }
                    }
                    else if (value == null)
                    {
                        mergeGroupKey += "_";
                    }
                    else
                    {
                        mergeGroupKey = mergeGroupKey + value.ToString() + "_";
                    }
                }
                detail.SetDynamicFieldValue("mergegroupkey", mergeGroupKey);

                //序列号
                var idVoucherType = (SCMVoucherType.GetVoucherType(VoucherTypeConst.VchCode_ManufactureReport) as EAP.Domains.DTO).ID;
                var serialNumberService = ServiceFactory.getService() as ST.Interface.ISerialNumber;
                // Serials for each stored line are loaded by the report voucher type id and the
                // line's ID.
                List<SnAccountDetailDTO> snList = serialNumberService.GetSnList(idVoucherType.ToString(), detail.ID.ToString());
                if (snList.Count > 0)
                {
                    // Unit, class and warehouse references on each serial are cleared to keep the
                    // response small.
                    foreach (var sn in snList)
                    {
                        sn.Status = DTOStatus.Unchanged;
                        // sn.Inventory is read without a null check, so every serial row must
                        // carry its inventory.
                        sn.Inventory.Unit = null;
                        sn.Inventory.UnitGroup = null;
                        sn.Inventory.UnitByPurchase = null;
                        sn.Inventory.UnitByStock = null;
                        sn.Inventory.UnitBySale = null;
                        sn.Inventory.UnitByRetail = null;
                        sn.Inventory.SubUnitByReport = null;
                        sn.Inventory.UnitByManufacture = null;
                        sn.Inventory.InventoryClass = null;
                        sn.Inventory.MarketingOrgan = null;
                        sn.Warehouse = null;
                        if (sn.Unit != null)
                        {
                            sn.Unit.UnitGroup = null;
                        }
                        if (sn.Unit2 != null)
                        {
                            sn.Unit2.UnitGroup = null;
                        }
                    }
                }
                if (snList.Count > 0)
                {
                    foreach (var sn in snList)
                    {
                        // isFindDetail true means only the stock-record flag is set from the
                        // lookup. The report-specific flag comes from sn.IsFirstReport here.
                        if (!sn.IsFirstReport)
                        {
                            sn.SetDynamicFieldValue("isfirstreport", false);
                        }
                        isFirstReportSNCode(sn, detail.ManufactureOrderId, ID, true);
                    }
                    // orderdetailId is kept in a field because getinfofrommanufactureorder reads
                    // stored binds by it.
                    orderdetailId = detail.ID;
                    // Binds are built for all serials of the line in one call.
                    getinfofrommanufactureorder(snList, detail.ManufactureOrderDetailId, detail.ManufactureOrderProcessDetailId, ((EAP.Domains.DTO)manufactureReportDTO.BusinessType).Code);
                }
                detail.SetDynamicFieldValue("SNObject", snList);

                //存货参照方案
                List<string> fieldNames = new List<string>();
                // Only visible entries of the inventory's SnSolution are listed. Without an
                // IdSnSolution the list stays empty.
                if (detail.Inventory.IdSnSolution != null)
                {
                    var snSolutionDTO = snSolutionService.FindById(detail.Inventory.IdSnSolution);
                    foreach (var snSolutionDetail in snSolutionDTO.SnSolutionDetailDTOs)
                    {
                        if (snSolutionDetail.Visible)
                        {
                            fieldNames.Add(snSolutionDetail.Name);
                        }
                    }
                }
                detail.SetDynamicFieldValue("snSolutionDTO", fieldNames);

                //获取订单绑定的批次
                List<SnAccountDetailTraceBindDTO> bindDTOs = new List<SnAccountDetailTraceBindDTO>();
                var orderService = ServiceFactory.getService() as IManufactureOrder;
                if (detail.ManufactureOrderDetailId != null)
                {
                    // The order line is loaded once for each report line, even when several lines
                    // share an order line.
                    var order = orderService.FindDetailById(detail.ManufactureOrderDetailId);
                    detail.SetDynamicFieldValue("qualitytracemethod", order.QualityTraceMethod);
                    // Order batch binds are offered only when quality tracing is on and the trace
                    // method is "02" (batch).
                    if (order.IsNeedQualityTrace && order.QualityTraceMethod.Code.Equals("02") && order.Batch != null)
                    {
                        bindDTOs = GetBindIByProductBatch(order.Batch, true);
                        if (bindDTOs.Count > 0)
                        {
                            foreach (var temp in bindDTOs)
                            {
                                // Each bind's Name is set from its inventory's name before the
                                // trace method is set.
                                temp.Name = temp.Inventory.Name;
                                setQualityTraceMethod(temp);
                            }
                        }
                    }
                }
                detail.SetDynamicFieldValue("SnAccountDetailTraceBinds", bindDTOs);
                // The same rights check is repeated for every line.
                detail.SetDynamicFieldValue("productbindauth", SCMAuth.HaveFucAuth(VoucherTypeConst.VchCode_ManufactureReport, "ProductMaterialBind"));
            }

            // Source quantities must be set before the head is wrapped and the head references are
            // removed at the end.
            SetSourceOrderDetails(manufactureReportDTO);
            contextDTO.VoucherDto = manufactureReportDTO;
            // Rights are based on the report's current voucher state. SetMBAuth may also change
            // that state's display name.
            SetMBAuth(contextDTO, manufactureReportDTO);
            SetVoucherDetailWarehouseAndUnitSource(contextDTO);

            //附件数量
            int attachmentCount = (ServiceFactory.getService() as IAttachmentService).GetVchAttCount("ManufactureReport", ID);
            manufactureReportDTO.SetFieldValue("AttachMentCount", attachmentCount);
            // The head link on each line is cleared before serialization.
            RemoveHeadRef(manufactureReportDTO);
            // The context, holding the report and the rights set above, becomes the dictionary
            // returned to the client.
            return contextDTO.GetDictory();
        }

        /// <summary>
        /// Deletes a report after checking it has no workflow in progress and that Ts still matches
        /// the stored value.
        /// </summary>
        public void Delete(int ID, string Ts)
        {
            // ID is an int, so this check never fires.
            if (string.IsNullOrEmpty(ID.ToString()))
            {
                throw new BusinessException("SA_MB00002");
            }
            // An empty Ts fails with a plain Exception before any lookup is made.
            if (string.IsNullOrEmpty(Ts))
            {
                throw new Exception("Ts is null");
            }
            if ((ServiceFactory.getService() as IWFAuditService).ChecHasInProcess(VoucherTypeConst.VchCode_ManufactureReport, ID.ToString()))
            {
                throw new BusinessException("WF_DeleteError");
            }
            // The ID and Ts set here are overwritten when the stored report is loaded two lines
            // below.
            ManufactureReportDTO dto = new ManufactureReportDTO() { ID = ID, Ts = Ts };
            //查询本表
            var bp = new ManufactureReportBP();
            dto = bp.FindById(ID);
            // Compared as strings. Any difference is reported as a concurrency conflict.
            if (dto.Ts != Ts)
            {
                throw new BusinessException("BAP_VoucherConcurrency");
            }
            dto.Ts = Ts;

            // Message recipients are collected before the delete, because the report no longer
            // exists afterwards.
            var InMailSMSs = SendMsgCheck(dto);
            //删除
            bp.Delete(dto);
            // The delete message is sent only when recipients were found before the delete.
            SendDeleteMsg(dto, InMailSMSs);
        }

        /// <summary>
        /// Reverses approval of the stored report. No Ts check is made here.
        /// </summary>
        public void UnAudit(int ID)
        {
            ManufactureReportDTO publicDTO = new ManufactureReportDTO() { ID = ID };
            ManufactureReportBP bp = new ManufactureReportBP();
            // Unaudit works on the freshly loaded report, not on a client copy.
            publicDTO = bp.FindById(ID);
            //反审核
            bp.Unaudit(publicDTO);
        }

        /// <summary>
        /// Works out the voucher, edit, delete and attachment rights for the mobile client. Without
        /// voucher rights, edit and delete are both false.
        /// </summary>
        private void SetMBAuth(MBContexDTO dto, ManufactureReportDTO manufactureReportDTO)
        {
            // The per-report workflow check below runs only when this check, made for the voucher
            // type alone, returns true.
            var hasInprocess = iWFAuditService.CheckHasInProcess(VoucherTypeConst.VchCode_ManufactureReport);
            var isNeedAudit = (ServiceFactory.getService() as IVoucherTypeService).IsNeedAudit(VoucherTypeConst.VchCode_ManufactureReport);
            // Stays false when rights are missing or when the voucher-type check returns false.
            var manufactureReportProcessIsHaveInprocess = false;

            //单据权限
            var manufactureReportVoucherAuth = MBGetAuthHelp.GetManufactureReportVoucherAuth(manufactureReportDTO.ID);
            dto.IsAuth = manufactureReportVoucherAuth;
            if (manufactureReportVoucherAuth)
            {
                if (hasInprocess)
                {
                    manufactureReportProcessIsHaveInprocess =
                        iWFAuditService.ChecHasInProcess(VoucherTypeConst.VchCode_ManufactureReport, manufactureReportDTO.ID.ToString());
                }
                // A report with a workflow in progress shows "审批中" unless its state id is "189".
                if (manufactureReportProcessIsHaveInprocess
                    && !manufactureReportDTO.VoucherState.Id.Equals("189", StringComparison.OrdinalIgnoreCase))
                {
                    manufactureReportDTO.VoucherState.Name = "审批中";
                }
                var privilege = holdRowAuthService.IsHasVoucherByMaker(ctx.UserID);

                //编辑权限
                dto.IsEdit =
               MBGetAuthHelp.GetManufactureReportVoucherEditAuth(manufactureReportDTO.VoucherState.Id, isNeedAudit, manufactureReportProcessIsHaveInprocess, ctx.UserID, privilege, manufactureReportDTO.MakerId.ToString());
                //删除权限
                dto.IsDelete =
                    MBGetAuthHelp.GetManufactureReportVoucherDeleteAuth(manufactureReportDTO.ID, manufactureReportDTO.VoucherState.Id, isNeedAudit, manufactureReportProcessIsHaveInprocess, ctx.IsAccountAdmin, privilege, ctx.UserID, manufactureReportDTO.MakerId.ToString());
            }
            else
            {
                dto.IsEdit = false;
                dto.IsDelete = false;
            }
            //附件权限
            bool haveAttachmentReadOpera = com.IsHaveOperatAuth(ctx.UserID, VoucherTypeConst.VchCode_ManufactureReport, "AttachmentRead");
            var haveAttachmentEditOpera = com.IsHaveOperatAuth(ctx.UserID, VoucherTypeConst.VchCode_ManufactureReport, "AttachmentEdit");
            // Attachment edit needs read and edit rights. When audit is required, the state must
            // also be "181".
            if (haveAttachmentReadOpera)
            {
                dto.AttachmentRead = true;
                if (haveAttachmentEditOpera)
                {
                    if (isNeedAudit)
                    {
                        if (manufactureReportDTO.VoucherState.Id.ToString().ToUpper().Equals("181", StringComparison.OrdinalIgnoreCase))
                        {
                            dto.AttachmentEdit = true;
                        }
                    }
                    else
                    {
                        dto.AttachmentEdit = true;
                    }
                }
            }
            else
            {
                dto.AttachmentRead = false;
                dto.AttachmentEdit = false;
            }

        }

        /// <summary>
        /// Each line gets its inventory's unit list and free items. Inventory ids are
        /// de-duplicated, so free items are fetched in one call.
        /// </summary>
        private void SetVoucherDetailWarehouseAndUnitSource(MBContexDTO dto)
        {
            var manufactureReportDTO = dto.VoucherDto as ManufactureReportDTO;

            List<string> invIds = new List<string>();
            foreach (var detail in manufactureReportDTO.ManufactureReportDetails)
            {
                //获取选中的物料
                if (!invIds.Contains(detail.Idinventory.ToString()))
                {
                    invIds.Add(detail.Idinventory.ToString());
                }
            }

            var vchInvFreeItemsDic = new SCMMBHelper().GetFreeItemsByInventoryIDs(invIds);
            foreach (var detail in manufactureReportDTO.ManufactureReportDetails)
            {
                List<UnitEntity> unitlst = new List<UnitEntity>();
                foreach (InvUnitPriceDTO unitinfo in detail.Inventory.InvUnitPriceDTOs)
                {
                    // Price entries without a unit are skipped.
                    if (unitinfo.Unit != null)
                    {
                        UnitEntity unit = new UnitEntity();
                        unit.ID = unitinfo.Unit.ID.ToString();
                        unit.Name = unitinfo.Unit.Name;

                        #region 计量单位的参数赋值
                        unit.IsMainUnit = unitinfo.Unit.IsMainUnit;
                        unit.ChangeType = unitinfo.Unit.ChangeType;
                        unit.ChangeType1 = unitinfo.Unit.ChangeType1;
                        unit.ChangeRate = unitinfo.Unit.ChangeRate;
                        unit.IsSingleUnit = unitinfo.Unit.IsSingleUnit;
                        #endregion
                        unitlst.Add(unit);
                    }
                }
                // Each line gets its own UnitEntity list, built from that line's inventory.
                detail.SetDynamicFieldValue("UnitSource", unitlst);
                // A line whose inventory has no free-item entry gets no FreeItems field.
                if (vchInvFreeItemsDic.ContainsKey(detail.Inventory.ID.ToString()))
                {
                    detail.SetDynamicFieldValue("FreeItems", vchInvFreeItemsDic[detail.Inventory.ID.ToString()]);
                }
            }
        }

        /// <summary>
        /// 发送消息前的检测
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        private string SendMsgCheck(EAP.Domains.DTO dto)
        {
            var sendMsgService = ServiceFactory.getService() as IVoucherMessageRule;
            string MailSMSs = string.Empty;
            // The recipients come back through the out parameter. An empty or blank result means
            // SendDeleteMsg sends nothing.
            sendMsgService.CheckBeforeSendMessage(dto.ID.ToString(), dto.AliName, dto.Code, out MailSMSs);
            return MailSMSs;
        }

        /// <summary>
        /// 发送删除消息
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="InMailSMSs"></param>
        private void SendDeleteMsg(EAP.Domains.DTO dto, string InMailSMSs)
        {
            var sendMsgService = ServiceFactory.getService() as IVoucherMessageRule;

            if (!string.IsNullOrWhiteSpace(InMailSMSs))
                sendMsgService.SendMessage(VoucherTypeConst.VchCode_ManufactureReport, SendState.UnSubmit, (dto.ID).ToString(), InMailSMSs);
        }

        private void RemoveHeadRef(ManufactureReportDTO dto)
        {
            foreach (var manufactureReportDetail in dto.ManufactureReportDetails)
            {
                // Breaks the link from line to head. The head's list of lines is kept.
                manufactureReportDetail.ManufactureReport = null;
            }
        }

        /// <summary>
        /// Adds plan and reported quantities from the source order to each line. MP05 lines are
        /// looked up by order process detail id, outsourced lines by order detail id. Each line is
        /// also marked as reported and keeps its current quantity as oldQuantity.
        /// </summary>
        private ManufactureReportDTO SetSourceOrderDetails(ManufactureReportDTO dto)
        {
            #region 源单数量
            // Order process detail ids of MP05 lines, each kept only once.
            HashSet<string> mPO5Ids = new HashSet<string>();
            // Order detail ids of outsourced-order lines, each kept only once.
            HashSet<string> oM5Ids = new HashSet<string>();

            //获取订单数量
            foreach (var item in dto.ManufactureReportDetails)
            {
                if (item.SourceVoucherType != null && item.SourceVoucherType.Code.Equals("MP05"))
                {
                    if (item.ManufactureOrderProcessDetailId != null && !mPO5Ids.Contains(item.ManufactureOrderProcessDetailId.ToString()))
                    {
                        mPO5Ids.Add(item.ManufactureOrderProcessDetailId.ToString());
                    }
                }
                else if (item.SourceVoucherType != null && item.SourceVoucherType.Code.Equals(VoucherTypeConst.VchCode_OutSourceOrder))
                {
                    if (item.ManufactureOrderDetailId != null && !oM5Ids.Contains(item.ManufactureOrderDetailId.ToString()))
                    {
                        oM5Ids.Add(item.ManufactureOrderDetailId.ToString());
                    }
                }
            }
            IList mp5Lst = null;
            IList oM5Lst = null;
            if (mPO5Ids.Count > 0)
            {
                var processDetailEntity = new ManufactureOrderProcessorDetail();
                // Ids are joined straight into the filter, e.g. {3, 7} gives " id in (3,7) ".
                mp5Lst = processDetailEntity.FindList(string.Empty, $" id in ({string.Join(",", mPO5Ids.ToList())}) ");
            }
            if (oM5Ids.Count > 0)
            {
                var outSourceOrderService = ServiceFactory.getService() as IOutSourceOrder;
                oM5Lst = outSourceOrderService.FindDetailList(string.Empty, $"id in ({string.Join(",", oM5Ids.ToList())}) ");
            }

            Dictionary<string, ManufactureOrderProcessDetailDTO> processDic = new Dictionary<string, ManufactureOrderProcessDetailDTO>();
            Dictionary<string, OutSourceOrderDetailDTO> outSdic = new Dictionary<string, OutSourceOrderDetailDTO>();
            if (mp5Lst != null)
            {
                foreach (ManufactureOrderProcessDetailDTO mpDTO in mp5Lst)
                {
                    // When the lookup returns the same id twice, the first DTO is kept.
                    if (!processDic.ContainsKey(mpDTO.ID.ToString()))
                    {
                        processDic.Add(mpDTO.ID.ToString(), mpDTO);
                    }
                }
            }
            if (oM5Lst != null)
            {
                foreach (OutSourceOrderDetailDTO outS in oM5Lst)
                {
                    if (!outSdic.ContainsKey(outS.ID.ToString()))
                    {
                        outSdic.Add(outS.ID.ToString(), outS);
                    }
                }
            }
            //写入工序、委外的数量和数量2
            foreach (var item in dto.ManufactureReportDetails)
            {
                if (item.SourceVoucherType != null && item.SourceVoucherType.Code.Equals("MP05"))
                {
                    if (item.ManufactureOrderProcessDetailId != null && processDic.ContainsKey(item.ManufactureOrderProcessDetailId.ToString()))
                    {
                        // Plan quantity is stored as the source's Quantity, which may be null. The
                        // report totals default to 0 through GetValueOrDefault.
                        item.SetDynamicFieldValue("planQuantity", processDic[item.ManufactureOrderProcessDetailId.ToString()].Quantity);
                        item.SetDynamicFieldValue("totalReportQuantity", processDic[item.ManufactureOrderProcessDetailId.ToString()].TotalReportQuantity.GetValueOrDefault());
                        item.SetDynamicFieldValue("planProcessSubUnitQuantity", processDic[item.ManufactureOrderProcessDetailId.ToString()].ProcessSubUnitQuantity.GetValueOrDefault());
                        item.SetDynamicFieldValue("totalProcessSubUnitReportQuantity", processDic[item.ManufactureOrderProcessDetailId.ToString()].ProcessSubUnitTotalReportQuantity.GetValueOrDefault());
                    }
                }
                else if (item.SourceVoucherType != null && item.SourceVoucherType.Code.Equals("OM05"))
                {
                    if (item.ManufactureOrderDetailId != null && outSdic.ContainsKey(item.ManufactureOrderDetailId.ToString()))
                    {
                        item.SetDynamicFieldValue("planQuantity", outSdic[item.ManufactureOrderDetailId.ToString()].Quantity);
                        item.SetDynamicFieldValue("totalReportQuantity", outSdic[item.ManufactureOrderDetailId.ToString()].TotalReportQuantity.GetValueOrDefault());
                        item.SetDynamicFieldValue("planProcessSubUnitQuantity", outSdic[item.ManufactureOrderDetailId.ToString()].ProcessSubUnitQuantity.GetValueOrDefault());
                        item.SetDynamicFieldValue("totalProcessSubUnitReportQuantity", outSdic[item.ManufactureOrderDetailId.ToString()].ProcessSubUnitTotalReportQuantity.GetValueOrDefault());
                    }
                }
                // Every line gets these flags, including lines whose source was not found.
                // oldQuantity and oldProcessSubUnitQuantity hold the stored quantities.
                item.SetDynamicFieldValue("reported", true);
                item.SetDynamicFieldValue("oldQuantity", item.Quantity);
                item.SetDynamicFieldValue("oldProcessSubUnitQuantity", item.ProcessSubUnitQuantity);
            }
            #endregion
            return dto;
        }


        /// <summary>
        /// Builds a new report from selected sources: MP05 orders, SW10 dispatches, or outsourced
        /// orders for any other type. The result is returned as template data under "VoucherDto".
        /// </summary>
        public Dictionary<string, object> CirculationYYManufactureReportInfo(string Param)
        {
            // Shapes the finished report for the voucher type the client asked for in
            // ToVoucherType.
            var tempServer = ServiceFactory.getService() as IDataTemplateService;
            var returnDictionary = new Dictionary<string, object>();
            var manufactureReportDTO = new ManufactureReportDTO();

            var orderBP = ServiceFactory.getService() as IManufactureOrder;

            //解析相关传入参数
            var selectVoucherInfoEntity = AjaxPro.JavaScriptDeserializer.DeserializeFromJson<SelectVoucherInfoEntity>(Param);

            // Only MP05 passes on the client's date and the first-select flag. The other two paths
            // always use today's date.
            if (selectVoucherInfoEntity.FromVoucherType == "MP05")
            {
                // VoucherIds is cast to List<object>; any other runtime type throws
                // InvalidCastException.
                manufactureReportDTO = GetManufactureReportDTOFromManufactureOrder((List<object>)selectVoucherInfoEntity.VoucherIds, selectVoucherInfoEntity.IdBusinessType, selectVoucherInfoEntity.QMVoucherDate, selectVoucherInfoEntity.isFirstSelectVoucher);
                foreach (var detail in manufactureReportDTO.ManufactureReportDetails)
                {
                    //工序汇报需要获取生产订单中是否为序列号/批次管理
                    var order = orderBP.FindDetailById(detail.ManufactureOrderDetailId);
                    // The quality trace method of each line's order goes to the client as
                    // qualitytracemethod.
                    detail.SetDynamicFieldValue("qualitytracemethod", order.QualityTraceMethod);
                }
            }
            else if (selectVoucherInfoEntity.FromVoucherType == "SW10")
            {
                manufactureReportDTO = GetManufactureReportDTOFromProcessDispatch((List<object>)selectVoucherInfoEntity.VoucherIds, selectVoucherInfoEntity.IdBusinessType);
                foreach (var detail in manufactureReportDTO.ManufactureReportDetails)
                {
                    //工序汇报需要获取生产订单中是否为序列号/批次管理
                    var order = orderBP.FindDetailById(detail.ManufactureOrderDetailId);
                    detail.SetDynamicFieldValue("qualitytracemethod", order.QualityTraceMethod);
                }
            }
            else
            {
                // Every FromVoucherType other than MP05 and SW10 is treated as an outsourced
                // order.
                manufactureReportDTO = GetManufactureReportDTOFromOutSourceOrder((List<object>)selectVoucherInfoEntity.VoucherIds, selectVoucherInfoEntity.IdBusinessType);
            }

            if (selectVoucherInfoEntity.FromVoucherType == "MP05" || selectVoucherInfoEntity.FromVoucherType == "SW10")
            {
                if (manufactureReportDTO.ManufactureReportDetails.Count > 0)
                {
                    foreach (var detailDTO in manufactureReportDTO.ManufactureReportDetails)
                    {
                        //检测订单详细信息是否绑定了序列号/批次管理的方案
                        //存货参照方案
                        List<string> fieldNames = new List<string>();
                        if (detailDTO.Inventory.IdSnSolution != null)
                        {
                            var snSolutionDTO = snSolutionService.FindById(detailDTO.Inventory.IdSnSolution);
                            foreach (var snSolutionDetail in snSolutionDTO.SnSolutionDetailDTOs)
                            {
                                if (snSolutionDetail.Visible)
                                {
                                    fieldNames.Add(snSolutionDetail.Name);
                                }
                            }
                        }
                        detailDTO.SetDynamicFieldValue("snSolutionDTO", fieldNames);

                        //获取订单绑定的序列号/批次
                        List<SnAccountDetailTraceBindDTO> bindDTOs = new List<SnAccountDetailTraceBindDTO>();
                        var order = orderBP.FindDetailById(detailDTO.ManufactureOrderDetailId);
                        if (order.IsNeedQualityTrace && order.QualityTraceMethod.Code.Equals("02") && order.Batch != null)
                        {
                            // 批次的绑定关系不考虑是否真实
                            bindDTOs = GetBindIByProductBatch(order.Batch, true);
                            if (bindDTOs.Count > 0)
                            {
                                foreach (var temp in bindDTOs)
                                {
                                    temp.Name = temp.Inventory.Name;
                                    setQualityTraceMethod(temp);
                                }
                            }
                        }
                        detailDTO.SetDynamicFieldValue("SnAccountDetailTraceBinds", bindDTOs);
                    }
                }
            }

            foreach (var detailDTO in manufactureReportDTO.ManufactureReportDetails)
            {
                detailDTO.SetDynamicFieldValue("productbindauth", SCMAuth.HaveFucAuth(VoucherTypeConst.VchCode_ManufactureReport, "ProductMaterialBind"));
                var emptyTime = DateTime.MinValue;
                var voucherDate = detailDTO.VoucherDate;
                // The line date is sent only when it is set, i.e. not DateTime.MinValue.
                if (!emptyTime.Equals(voucherDate))
                {
                    detailDTO.SetDynamicFieldValue("detailvoucherdate", detailDTO.VoucherDate);
                }
            }


            // For business types 20004/20005, unqualified quantity is editable only when the
            // source line already has a report that passed first-article inspection.
            if (selectVoucherInfoEntity.IdBusinessType == "20004" || selectVoucherInfoEntity.IdBusinessType == "20005")
            {
                foreach (var detailDTO in manufactureReportDTO.ManufactureReportDetails)
                {
                    if (IsExistsFirstQualityInspectionQualifiedVoucher(detailDTO.IdsourceVoucherType, detailDTO.SourceVoucherDetailId))
                    {
                        detailDTO.SetDynamicFieldValue("editUnQualifiedQuantity", true);
                    }
                    else
                    {
                        detailDTO.SetDynamicFieldValue("editUnQualifiedQuantity", false);
                    }
                }
            }

            //委外、加工需要设置数量值，质检数量需要计算
            if (selectVoucherInfoEntity.IdBusinessType == "20002" || selectVoucherInfoEntity.IdBusinessType == "20003")
            {
                // Only these two business type ids get default quantities. Other types keep the
                // quantities from conversion.
                manufactureReportDTO = UpdateMBQuantity(manufactureReportDTO);
            }

            // Runs after the quantity defaults, so any operator team row it builds copies the
            // final quantities.
            manufactureReportDTO = MBSetDetailPersonByOperator(manufactureReportDTO);

            // The result is shaped by the template for ToVoucherType, as sent by the client.
            var vchData = tempServer.GetData(selectVoucherInfoEntity.ToVoucherType, manufactureReportDTO);
            returnDictionary["VoucherDto"] = vchData;
            return returnDictionary;
        }

        private ManufactureReportDTO GetManufactureReportDTOFromOutSourceOrder(List<object> VoucherIds, string IdBusinessType)
        {

            var manufactureReportBP = new ManufactureReportBP();
            var manufactureReportDTO = new ManufactureReportDTO();
            //获取业务类型号
            var businessTypeDTO = (ServiceFactory.getService() as IBusiTypeService).FindById(IdBusinessType);
            manufactureReportDTO.BusinessType = businessTypeDTO;
            manufactureReportDTO.IdbusinessType = IdBusinessType;

            // A new DTO's date is MinValue, so today is set before conversion and set again
            // afterwards in case conversion changed it.
            if (manufactureReportDTO.VoucherDate == DateTime.MinValue)
            {
                manufactureReportDTO.VoucherDate = DateTime.Now.Date;
            }
            var vchType = AAInforHelper.GetVoucherTypeExt(VoucherTypeConst.VchCode_OutSourceOrder);
            manufactureReportDTO = manufactureReportBP.ConvertFromSourceVoucherDetailIds(manufactureReportDTO, vchType, VoucherIds, new Dictionary<string, object>());

            manufactureReportDTO.VoucherDate = DateTime.Now.Date;

            return manufactureReportDTO;
        }

        private ManufactureReportDTO GetManufactureReportDTOFromManufactureOrder(List<object> VoucherIds,
            string IdBusinessType, DateTime VoucherDate, bool isFirstSelectVoucher)
        {
            //是否一订单多工序汇报
            var voucherMode = SCMOption.GetBoolAccValue("MP", "MBManufactureReportSelectVoucherMode");
            var manufactureReportBP = new ManufactureReportBP();
            var manufactureReportDTO = new ManufactureReportDTO();
            //获取业务类型号
            var businessTypeDTO = (ServiceFactory.getService() as IBusiTypeService).FindById(IdBusinessType);
            manufactureReportDTO.BusinessType = businessTypeDTO;
            manufactureReportDTO.IdbusinessType = IdBusinessType;
            var vchType = AAInforHelper.GetVoucherTypeExt(VoucherTypeConst.VchCode_ManufactureOrder);

            //首选单据，获取待汇报数量大于0的数据
            if (voucherMode == false && VoucherIds != null && VoucherIds.Count > 0)
            {
                // Example: ids 4 and 9 become '4','9' inside IN, each value escaped first.
                var ids = "'" + string.Join("','", VoucherIds.Select(id => EscapeSql(id))) + "'";
                Ufida.T.EAP.Domains.NewDTOPersister newDTOPersister = new Ufida.T.EAP.Domains.NewDTOPersister();
                Ufida.T.EAP.Domains.OqlCommand oqlCommand = new Ufida.T.EAP.Domains.OqlCommand();
                oqlCommand.SelectOql = " id ";
                oqlCommand.WhereOql = " idManufactureOrderDetailDTO IN(" + ids + ") ";
                // For PO01/PO02 a process qualifies while its quantity exceeds the total qualified
                // quantity. Otherwise a process qualifies once its qualified quantity is above 0.
                if (((EAP.Domains.DTO)businessTypeDTO).Code == "PO01" || ((EAP.Domains.DTO)businessTypeDTO).Code == "PO02")
                {
                    oqlCommand.WhereOql += " and ManufactureOrderProcessDetailDTO.Quantity > IsNull(ManufactureOrderProcessDetailDTO.TotalQualifiedQuantity,0) ";
                }
                else
                {
                    oqlCommand.WhereOql += " and IsNull(ManufactureOrderProcessDetailDTO.TotalQualifiedQuantity,0) > 0 ";
                }

                // Returns the ids of the qualifying process details of the selected order lines.
                var table = newDTOPersister.SearchTable(new ManufactureOrderProcessDetailDTO(), oqlCommand);
                // VoucherIds is reused in place, so after this block it holds process detail ids,
                // not the order detail ids passed in.
                VoucherIds.Clear();
                //重新获取合格数量大于则
                for (int i = 0; i < table.Count; i++)
                {
                    // Example: two order lines with three qualifying processes leave VoucherIds
                    // holding those three ids. When none qualify, the list ends up empty.
                    VoucherIds.Add(table[i]["id"]);
                }
            }

            // Today's date is the default, and a client date below replaces it.
            if (manufactureReportDTO.VoucherDate == DateTime.MinValue)
            {
                manufactureReportDTO.VoucherDate = DateTime.Now.Date;
            }

            // A client date replaces today's date, after a round trip through TPDateTime.
            if (!DateTime.MinValue.Equals(VoucherDate))
            {
                string sDate = TPDateTime.ToString(VoucherDate);
                manufactureReportDTO.VoucherDate = TPDateTime.ToDateTime(sDate);
            }

            // The flag is set only when the value is false, as the string 0. When it is true,
            // nothing is written.
            if (!isFirstSelectVoucher)
            {
                manufactureReportDTO.SetDynamicFieldValue("isFirstSelectVoucher", "0");
            }

            // With voucherMode on, the order detail ids are passed through unchanged.
            manufactureReportDTO = manufactureReportBP.ConvertFromSourceVoucherDetailIds(manufactureReportDTO, vchType, VoucherIds, new Dictionary<string, object>());
            return manufactureReportDTO;
        }

        private ManufactureReportDTO GetManufactureReportDTOFromProcessDispatch(List<object> VoucherIds,
            string IdBusinessType)
        {
            var manufactureReportBP = new ManufactureReportBP();
            var manufactureReportDTO = new ManufactureReportDTO();
            //获取业务类型号
            var businessTypeDTO = (ServiceFactory.getService() as IBusiTypeService).FindById(IdBusinessType);
            manufactureReportDTO.BusinessType = businessTypeDTO;
            manufactureReportDTO.IdbusinessType = IdBusinessType;

            if (manufactureReportDTO.VoucherDate == DateTime.MinValue)
            {
                manufactureReportDTO.VoucherDate = DateTime.Now.Date;
            }

            var vchType = AAInforHelper.GetVoucherTypeExt(VoucherTypeConst.VchCode_ProcessDispatch);
            manufactureReportDTO = manufactureReportBP.ConvertFromSourceVoucherDetailIds(manufactureReportDTO, vchType, VoucherIds, new Dictionary<string, object>());
            // Today's date is set again after conversion, as in the outsourced path.
            manufactureReportDTO.VoucherDate = DateTime.Now.Date;
            return manufactureReportDTO;
        }

        /// <summary>
        /// Sets the mobile default quantities according to the MBProcessQuantityDefaultValueType
        /// option. Qualified quantities are prefilled only while no inspection is required.
        /// </summary>
        private ManufactureReportDTO UpdateMBQuantity(ManufactureReportDTO manufactureReportDTO)
        {
            // The option selects one of three modes: NULLQuantity, DefaultReportQuantity, or any
            // other value, which changes no quantities.
            var defaultType = SCMOption.GetAccValue("MP", "MBProcessQuantityDefaultValueType");
            // isIdentifiedNessary is not reset per line, so after the first line that needs
            // inspection, later lines get no qualified prefill either.
            bool isIdentifiedNessary = false;
            if (defaultType.Equals("NULLQuantity"))
            {
                foreach (var item in manufactureReportDTO.ManufactureReportDetails)
                {
                    // Main, second, base and sub quantities are cleared. The process sub-unit
                    // quantity is cleared only on lines that use one.
                    item.Quantity = null;
                    item.Quantity2 = null;
                    item.BaseQuantity = null;
                    item.SubQuantity = null;
                    if (item.IsUseProcessSubUnit)
                    {
                        item.ProcessSubUnitQuantity = null;
                    }

                    // The first-article state is worked out on a clone, so the line itself is not
                    // changed by the lookup.
                    ManufactureReportDetailDTO tlobj = GetCurrentFirstQualityInspectionState(((EAP.Domains.DTO)manufactureReportDTO.BusinessType).Code, item);
                    // Process inspection, or a first-article inspection whose state is not yet
                    // Qualified, means inspection is needed.
                    if (item.IsProcessQualityInspection)
                    {
                        isIdentifiedNessary = true;
                    }
                    if (item.IsFirstQualityInspection
                        && tlobj.FirstQualityInspectionState != null
                        && tlobj.FirstQualityInspectionState.Id != SCMEnum.QMFirstQualityInspectionState.Qualified.Id)
                    {
                        isIdentifiedNessary = true;
                    }

                    //设置了无需质检的情况下要设置0
                    if (!isIdentifiedNessary)
                    {
                        item.QualifiedQuantity = SCMFormat.FormatQuantity(item.Quantity);
                        item.QualifiedQuantity2 = SCMFormat.FormatQuantity(item.Quantity2);
                        item.ProcessSubUnitQualifiedQuantity = SCMFormat.FormatQuantity(item.ProcessSubUnitQuantity);
                    }

                }
            }
            else if (defaultType.Equals("DefaultReportQuantity"))
            {
                foreach (var item in manufactureReportDTO.ManufactureReportDetails)
                {
                    //主数量调整为默认发出数量,辅数量调整为空
                    var reportQuantity = item.GetDynamicFieldValue("DefaultReportQuantity");
                    decimal quantity;
                    // A non-numeric DefaultReportQuantity parses as 0.
                    decimal.TryParse(reportQuantity.ToString(), out quantity);
                    // Base quantity follows the main quantity, while the second and sub quantities
                    // are cleared.
                    item.Quantity = quantity;
                    item.Quantity2 = null;
                    item.BaseQuantity = quantity;
                    item.SubQuantity = null;

                    // Example: quantity 12 at sub-unit rate 4 gives 3 sub-units. A zero or missing
                    // rate leaves the sub-unit quantity unchanged.
                    if (item.IsUseProcessSubUnit && item.ProcessSubUnitExchangeRate != null && item.ProcessSubUnitExchangeRate.Value != decimal.Zero)
                    {
                        item.ProcessSubUnitQuantity = item.Quantity / item.ProcessSubUnitExchangeRate;
                    }

                    ManufactureReportDetailDTO tlobj = GetCurrentFirstQualityInspectionState(((EAP.Domains.DTO)manufactureReportDTO.BusinessType).Code, item);
                    if (item.IsProcessQualityInspection)
                    {
                        isIdentifiedNessary = true;
                    }
                    if (item.IsFirstQualityInspection
                        && tlobj.FirstQualityInspectionState != null
                        && tlobj.FirstQualityInspectionState.Id != SCMEnum.QMFirstQualityInspectionState.Qualified.Id)
                    {
                        isIdentifiedNessary = true;
                    }

                    //设置了无需质检的情况下要设置0
                    if (!isIdentifiedNessary)
                    {
                        item.QualifiedQuantity = SCMFormat.FormatQuantity(item.Quantity);
                        item.QualifiedQuantity2 = SCMFormat.FormatQuantity(item.Quantity2);
                        item.ProcessSubUnitQualifiedQuantity = SCMFormat.FormatQuantity(item.ProcessSubUnitQuantity);
                    }

                }
            }
            else
            {
                // In this mode quantities stay as converted, and only the qualified prefill
                // applies.
                foreach (var item in manufactureReportDTO.ManufactureReportDetails)
                {
                    ManufactureReportDetailDTO tlobj = GetCurrentFirstQualityInspectionState(((EAP.Domains.DTO)manufactureReportDTO.BusinessType).Code, item);
                    if (item.IsProcessQualityInspection)
                    {
                        isIdentifiedNessary = true;
                    }
                    if (item.IsFirstQualityInspection
                        && tlobj.FirstQualityInspectionState != null
                        && tlobj.FirstQualityInspectionState.Id != SCMEnum.QMFirstQualityInspectionState.Qualified.Id)
                    {
                        isIdentifiedNessary = true;
                    }

                    //设置了无需质检的情况下要设置0
                    if (!isIdentifiedNessary)
                    {
                        item.QualifiedQuantity = SCMFormat.FormatQuantity(item.Quantity);
                        item.QualifiedQuantity2 = SCMFormat.FormatQuantity(item.Quantity2);
                        item.ProcessSubUnitQualifiedQuantity = SCMFormat.FormatQuantity(item.ProcessSubUnitQuantity);
                    }
                }
            }


            //如果启用了按数量分配，则判断下是否需要修改数量
            if (SCMOption.GetBoolAccValue("MP", "MP_IsDistributionByQuantity")) //启用分配方式，默认数量分配
            {
                foreach (var item in manufactureReportDTO.ManufactureReportDetails)
                {
                    // Only lines with a process team are changed. Other lines keep their
                    // distribution flag.
                    if (item.ProcessTeam != null)
                    {
                        item.IsDistributionByQuantity = true;
                        // With several team rows, the line's quantities and amount are cleared,
                        // and each team row takes the line's sub-unit switch.
                        if (item.ManufactureReportTeamDetails.Count > 1)
                        {
                            item.Quantity = null;
                            item.ProcessSubUnitQuantity = null;
                            item.Quantity2 = null;
                            item.UnQualifiedQuantity = null;
                            item.ProcessSubUnitUnQualifiedQuantity = null;
                            item.UnQualifiedQuantity2 = null;
                            item.Amount = null;
                            foreach (var teamDTO in item.ManufactureReportTeamDetails)
                            {
                                teamDTO.IsUseProcessSubUnit = item.IsUseProcessSubUnit;
                            }
                        }
                        else if (item.ManufactureReportTeamDetails.Count == 1)
                        {
                            // A single team row takes the line's quantities, unqualified
                            // quantities and sub-unit settings.
                            item.ManufactureReportTeamDetails[0].Quantity = item.Quantity;
                            item.ManufactureReportTeamDetails[0].UnQualifiedQuantity = item.UnQualifiedQuantity;
                            item.ManufactureReportTeamDetails[0].ProcessSubUnitQuantity = item.ProcessSubUnitQuantity;
                            item.ManufactureReportTeamDetails[0].ProcessSubUnitUnQualifiedQuantity = item.ProcessSubUnitUnQualifiedQuantity;
                            item.ManufactureReportTeamDetails[0].ProcessSubUnitExchangeRate = item.ProcessSubUnitExchangeRate;
                            item.ManufactureReportTeamDetails[0].IsUseProcessSubUnit = item.IsUseProcessSubUnit;
                            item.ManufactureReportTeamDetails[0].ProcessSubUnit = item.ProcessSubUnit;
                            item.ManufactureReportTeamDetails[0].IdProcessSubUnit = item.IdProcessSubUnit;
                        }
                    }
                }
            }
            return manufactureReportDTO;
        }

        /// <summary>
        /// 获取当前工序明细的首检状态
        /// </summary>
        /// <param name="businessTypeCode"></param>
        /// <param name="dto"></param>
        /// <returns></returns>
        private ManufactureReportDetailDTO GetCurrentFirstQualityInspectionState(string businessTypeCode, ManufactureReportDetailDTO dto)
        {
            // Works on a clone, so the caller's line keeps its own first-article state.
            ManufactureReportDetailDTO cloned = ((EAP.Domains.DTO)dto).Clone() as ManufactureReportDetailDTO;
            var manufactureReportBP = new ManufactureReportBP();
            manufactureReportBP.SetReportDetailFirstQualityInspectionState(businessTypeCode, cloned);
            return cloned;
        }

        private ManufactureReportDTO MBSetDetailPersonByOperator(ManufactureReportDTO manufactureReportDTO)
        {
            // Needs both the MBSetDetailPersonByOperator option and a PO01 or PO03 code. Otherwise
            // the report is returned unchanged.
            if (SCMOption.GetBoolAccValue("MP", "MBSetDetailPersonByOperator"))
            {
                if (((EAP.Domains.DTO)manufactureReportDTO.BusinessType).Code == "PO01" ||
                    ((EAP.Domains.DTO)manufactureReportDTO.BusinessType).Code == "PO03")
                {
                    SetDetailPersonInfoByOperator(manufactureReportDTO);
                }
            }

            return manufactureReportDTO;
        }

        /// <summary>
        /// Uses the session user's person, or the person linked to the user record. Returns null
        /// when neither is set.
        /// </summary>
        private PersonDTO GetPersonByOperator()
        {
            PersonDTO personDTO = null;

            var personId = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User.PersonId;
            if (personId == null || string.IsNullOrEmpty(personId.ToString()))
            {
                // The user record is read only when the session has no person id.
                var user = userService.FindById(Ufida.T.EAP.DataStruct.Context.TPContext.Current.User.UserID);
                if (user.IdPerson != null && !string.IsNullOrEmpty(user.IdPerson.ToString()))
                {
                    personId = user.IdPerson;
                }
            }

            if (personId != null && !string.IsNullOrEmpty(personId.ToString()))
            {
                personDTO = personService.FindById(personId);
            }
            
            return personDTO;
        }

        /// <summary>
        /// Each PO01/PO03 line is replaced with one team row for the operator, using quantity
        /// distribution and no team person.
        /// </summary>
        private void SetDetailPersonInfoByOperator(ManufactureReportDTO manufactureReportDTO)
        {
            var personDTO = GetPersonByOperator();
            // When the operator has no person, no line is changed.
            if (personDTO != null)
            {
                foreach (var item in manufactureReportDTO.ManufactureReportDetails)
                {
                    if (item.ManufactureReportTeamDetails == null)
                    {
                        item.ManufactureReportTeamDetails = new List<ManufactureReportTeamDetailDTO>();

                    }
                    else
                    {
                        // Existing team rows are dropped from the list, not marked Deleted.
                        item.ManufactureReportTeamDetails.Clear();
                    }

                    item.Person = personDTO;

                    // 按数量分配
                    item.IsDistributionByQuantity = true;

                    // 清空班组
                    item.TeamPerson = string.Empty;

                    var reportTeamDTO = BuildProcessTeamInfo(item);
                    item.ManufactureReportTeamDetails.Add(reportTeamDTO);
                }
            }
        }

        private ManufactureReportTeamDetailDTO BuildProcessTeamInfo(ManufactureReportDetailDTO detail)
        {
            ManufactureReportTeamDetailDTO dto = new ManufactureReportTeamDetailDTO
            {
                Status = DTOStatus.New,
                Person = detail.Person
            };

            // The id comes from the person object just taken from the line.
            dto.IdPerson = ((EAP.Domains.DTO)dto.Person).ID;

            // Quantities are copied as they stand on the line at this point; in both callers that
            // is after UpdateMBQuantity has run.
            dto.Quantity = detail.Quantity;
            dto.Quantity2 = detail.Quantity2;
            // BaseQuantity must be filled; otherwise wage calculation for the person yields 0.00.
            dto.BaseQuantity = detail.BaseQuantity;//BaseQuantity：基本数量，即主数量，这里需要赋值，否则计算劳务人员工资时，工资由0.00元
            dto.SubQuantity = detail.SubQuantity;
            dto.UnQualifiedQuantity = detail.UnQualifiedQuantity;
            dto.UnQualifiedQuantity2 = detail.UnQualifiedQuantity2;
            dto.UnQualifiedBaseQuantity = detail.UnQualifiedBaseQuantity;
            dto.UnQualifiedSubQuantity = detail.UnQualifiedSubQuantity;
            //子单位
            dto.IsUseProcessSubUnit = detail.IsUseProcessSubUnit;
            // The process sub-unit quantities and rate follow the line's sub-unit switch copied
            // above.
            dto.ProcessSubUnitQuantity = detail.ProcessSubUnitQuantity;
            dto.ProcessSubUnitUnQualifiedQuantity = detail.ProcessSubUnitUnQualifiedQuantity;
            dto.ProcessSubUnitExchangeRate = detail.ProcessSubUnitExchangeRate;

            return dto;
        }

        /// <summary>
        /// Resolves the business type from a barcode. Without one, a dispatch line barcode decides
        /// from its first row, then a dispatch code decides, with home-made winning over
        /// outsourced. With a type given, it checks that some approved source matches the code.
        /// </summary>
        private void SyncManufactureReportConvertVoucherFromBarCode(ManufactureReportConvertVoucherFromBarCode param)
        {
            if (string.IsNullOrEmpty(param.IdBusinessType))
            {
                //按派工明细条码查找加工方式
                var processDispatchService = ServiceFactory.getService() as IProcessDispatch;
                var condition = string.Format("BarCode = '{0}'", EscapeSql(param.BarCode));
                Ufida.T.EAP.Data.UFTable table = processDispatchService.FindDetailTable("ProcessingType", condition);
                if (table != null && table.Count > 0)
                {
                    // ProcessingType is read as an integer with 0 as the fallback, then compared
                    // as text with the enum ids.
                    var processingType = SCMExt.ToStr(SCMExt.ToInt(table.DataTable.Rows[0]["ProcessingType"], 0), string.Empty);
                    if (SCMEnum.ProcessModeType.HomeMade.Id.ToString().Equals(processingType))
                    {
                        param.IdBusinessType = SCMEnum.BusiTypeIDEnum.MadeSelfReport;
                        return;
                    }
                    if (SCMEnum.ProcessModeType.OutSource.Id.ToString().Equals(processingType))
                    {
                        param.IdBusinessType = SCMEnum.BusiTypeIDEnum.DelegateProcessReport;
                    }
                    // A line barcode match returns here even when the type is neither kind,
                    // leaving IdBusinessType unchanged.
                    return;
                }

                //按派工单号查找加工方式
                condition = string.Format("ProcessDispatch.Code = '{0}'", EscapeSql(param.BarCode));
                table = processDispatchService.FindDetailTable("ProcessingType", condition);
                bool hasOutSource = false;
                bool hasHomeMade = false;
                if (table != null && table.Count > 0)
                {
                    foreach (DataRow row in table.DataTable.Rows)
                    {
                        var processingType = SCMExt.ToInt(row["ProcessingType"], 0).ToString();
                        if (SCMEnum.ProcessModeType.HomeMade.Id.ToString().Equals(processingType))
                        {
                            hasHomeMade = true;
                            param.IdBusinessType = SCMEnum.BusiTypeIDEnum.MadeSelfReport;
                            // The first home-made row ends the scan. Outsourced rows seen before
                            // it do not change the result.
                            break;
                        }
                        if (SCMEnum.ProcessModeType.OutSource.Id.ToString().Equals(processingType))
                        {
                            hasOutSource = true;
                        }
                    }
                }
                // When no row matched either kind, IdBusinessType stays unchanged.
                if (!hasHomeMade && hasOutSource)
                {
                    param.IdBusinessType = SCMEnum.BusiTypeIDEnum.DelegateProcessReport;
                }
            }
            else
            {
                // With a type given, the escaped barcode is tried against seven queries: order,
                // outsourced order and dispatch codes; order and dispatch line barcodes; order
                // process barcodes; and serial codes.
                var barCode = EscapeSql(param.BarCode);
                var sql = "SELECT id FROM MP_ManufactureOrder WHERE code = '" + barCode + "' and voucherstate = 189";
                var sql1 = "SELECT id FROM OM_OutSourceOrder WHERE code = '" + barCode + "' and idbusiType = 20001 and voucherstate = 189";
                var sql2 = "SELECT id FROM SW_ProcessDispatch WHERE code = '" + barCode + "' and voucherstate = 189";
                var sql3 = "SELECT detail.ID FROM MP_ManufactureOrder_b detail LEFT JOIN MP_ManufactureOrder mporder ON mporder.ID = detail.idManufactureOrderDTO WHERE mporder.voucherstate = 189 AND detail.BarCode = '" + barCode + "'";
                var sql4 = "SELECT processdetail.ID FROM MP_ManufactureOrder_Process processdetail LEFT JOIN MP_ManufactureOrder_b detail ON processdetail.idManufactureOrderDetailDTO = detail.id LEFT JOIN MP_ManufactureOrder mporder ON mporder.ID = detail.idManufactureOrderDTO WHERE mporder.voucherstate = 189 AND processdetail.BarCode = '" + barCode + "'";
                var sql5 = "SELECT detail.ID FROM SW_ProcessDispatch_b detail LEFT JOIN SW_ProcessDispatch mporder ON mporder.ID = detail.idProcessDispatchDTO WHERE mporder.voucherstate = 189 AND detail.BarCode = '" + barCode + "'";
                var sql6 = "SELECT account_b.VoucherDetailId FROM dbo.ST_SNAccount_b account_b LEFT JOIN dbo.ST_SerialNumber serialnumber ON serialnumber.id = account_b.IdSerialNumber WHERE account_b.idVoucherType = 69 AND serialnumber.SNCode = '" + barCode + "'";

                // All seven queries run on the user-controlled transaction session, even when an
                // earlier query finds rows.
                Ufida.T.EAP.Dal.DBSession dBSession = Ufida.T.EAP.Dal.DBSessionFactory.getUserCtrlTranSession();
                bool haveData = true;
                Ufida.T.EAP.Data.UFTable ds = dBSession.findTable(sql);
                Ufida.T.EAP.Data.UFTable ds1 = dBSession.findTable(sql1);
                Ufida.T.EAP.Data.UFTable ds2 = dBSession.findTable(sql2);
                Ufida.T.EAP.Data.UFTable ds3 = dBSession.findTable(sql3);
                Ufida.T.EAP.Data.UFTable ds4 = dBSession.findTable(sql4);
                Ufida.T.EAP.Data.UFTable ds5 = dBSession.findTable(sql5);
                Ufida.T.EAP.Data.UFTable ds6 = dBSession.findTable(sql6);

                if ((ds.DataTable.Rows == null || ds.DataTable.Rows.Count == 0) && (ds1.DataTable.Rows == null || ds1.DataTable.Rows.Count == 0) && (ds2.DataTable.Rows == null || ds2.DataTable.Rows.Count == 0)
                    && (ds3.DataTable.Rows == null || ds3.DataTable.Rows.Count == 0) && (ds4.DataTable.Rows == null || ds4.DataTable.Rows.Count == 0) && (ds5.DataTable.Rows == null || ds5.DataTable.Rows.Count == 0)
                    && (ds6.DataTable.Rows == null || ds6.DataTable.Rows.Count == 0))
                {
                    haveData = false;
                }
                // A serial number hit sets isSNCodeManufactureOrder and returns before the
                // existence check.
                if (ds6.DataTable.Rows != null && ds6.DataTable.Rows.Count > 0)
                {
                    isSNCodeManufactureOrder = true;
                    return;
                }
                if (!haveData)
                {
                    throw new BusinessException("单号不存在或不满足生单条件！");
                }
            }
        }

        /// <summary>
        /// Builds a report from a scanned barcode. A serial barcode narrows the lines to the order
        /// processes that serial may still report.
        /// </summary>
        public Dictionary<string, object> CirculationYYManufactureReportInfoFromBarCode(string Param)
        {
            //获取业务类生单条件
            var tempServer = ServiceFactory.getService() as IDataTemplateService;
            var mpBP = new ManufactureReportBP();
            var manufactureReportDTO = new ManufactureReportDTO();

            var returnDictionary = new Dictionary<string, object>();


            // The JSON parameter becomes the barcode request, including start, finish and suspend
            // data.
            var convertVoucherFromBarCode = AjaxPro.JavaScriptDeserializer.DeserializeFromJson<ManufactureReportConvertVoucherFromBarCode>(Param);

            // May fill IdBusinessType and set isSNCodeManufactureOrder on this instance.
            SyncManufactureReportConvertVoucherFromBarCode(convertVoucherFromBarCode);

            if (convertVoucherFromBarCode.IdBusinessType == null)
            {
                throw new BusinessException("MP_ManufactureReport_BarCodeNotExist");
            }

            var businessTypeDTO = (ServiceFactory.getService() as IBusiTypeService).FindById(convertVoucherFromBarCode.IdBusinessType);
            manufactureReportDTO.BusinessType = businessTypeDTO;
            manufactureReportDTO.IdbusinessType = businessTypeDTO.ID;

            // Start and finish times go on the head as dynamic fields, with DateTime.MinValue
            // passed as the fallback.
            manufactureReportDTO.SetDynamicFieldValue("StartDateTime", SCMExt.ToDate(convertVoucherFromBarCode.StartTime, DateTime.MinValue));
            manufactureReportDTO.SetDynamicFieldValue("FinishDateTime", SCMExt.ToDate(convertVoucherFromBarCode.FinishTime, DateTime.MinValue));
            manufactureReportDTO.SetDynamicFieldValue("Suspends", convertVoucherFromBarCode.Suspends);
            manufactureReportDTO = mpBP.GetBarCodeInfoByBarCode(manufactureReportDTO, "mb", convertVoucherFromBarCode.BarCode, businessTypeDTO.Code);
            // A null result fails with the same message as an unmatched barcode.
            if (manufactureReportDTO == null)
            {
                throw new Exception("单号不存在或不满足生单条件！");
            }

            if (isSNCodeManufactureOrder && manufactureReportDTO.ManufactureReportDetails.Count > 0)
            {
                manufactureReportDTO.SetDynamicFieldValue("scanserialnumberflag", true);
                var serialNumberService = ServiceFactory.getService() as ST.Interface.ISerialNumber;
                // Serials are looked up under the manufacture order voucher type, using each
                // line's order detail id.
                var idVoucherType = (SCMVoucherType.GetVoucherType(VoucherTypeConst.VchCode_ManufactureOrder) as EAP.Domains.DTO).ID;
                //按照默认值进行工序汇报序列号处理
                for (int i = manufactureReportDTO.ManufactureReportDetails.Count - 1; i >= 0; i--)
                {
                    //成品行事实上是不存在委外加工入库中【序列号】情况，后面调整下移
                    if (manufactureReportDTO.ManufactureReportDetails[i].ManufactureOrderProcessDetailId == null || ((object)manufactureReportDTO.ManufactureReportDetails[i].ManufactureOrderProcessDetailId).ToString() == "")
                    {
                        // The loop runs backwards, so removing line i does not shift the lines
                        // still to be visited.
                        manufactureReportDTO.ManufactureReportDetails.Remove(manufactureReportDTO.ManufactureReportDetails[i]);
                        continue;
                    }

                    List<SnAccountDetailDTO> tempList = serialNumberService.GetSnList(idVoucherType.ToString(), manufactureReportDTO.ManufactureReportDetails[i].ManufactureOrderDetailId.ToString());
                    foreach (var temp in tempList)
                    {
                        // Only the serial equal to the scanned barcode is handled. Other serials
                        // of the order line are ignored.
                        if (temp.SNCode.Equals(convertVoucherFromBarCode.BarCode))
                        {
                            if (!getMOtoManufactureReportSnListForState(manufactureReportDTO.ManufactureReportDetails[i].ManufactureOrderDetailId,
                                manufactureReportDTO.ManufactureReportDetails[i].ManufactureOrderProcessDetailId, manufactureReportDTO.BusinessType.Code, convertVoucherFromBarCode.BarCode))
                            {
                                // A serial this process can no longer report removes its line, and
                                // the break leaves that line's serial loop.
                                manufactureReportDTO.ManufactureReportDetails.Remove(manufactureReportDTO.ManufactureReportDetails[i]);
                                break;
                            }

                            if (temp.SNCode.Equals(convertVoucherFromBarCode.BarCode))
                            {
                                List<SnAccountDetailDTO> listSn = new List<SnAccountDetailDTO>();
                                listSn.Add(temp);

                                //判断是否是首次生单
                                isFirstReportSNCode(listSn[0], manufactureReportDTO.ManufactureReportDetails[i].ManufactureOrderId, manufactureReportDTO.ID, false);

                                //获取绑定序列号
                                //这里为工序汇报，参考不需要取订单上绑定的关系
                                getinfofrommanufactureorder(listSn, manufactureReportDTO.ManufactureReportDetails[i].ManufactureOrderDetailId, manufactureReportDTO.ManufactureReportDetails[i].ManufactureOrderProcessDetailId, businessTypeDTO.Code);
                                if (listSn.Count > 0)
                                {
                                    // Warehouse, partner, project and department are cleared from
                                    // the scanned serial.
                                    setSerianNumberArchiveInfo(listSn[0]);
                                }
                                manufactureReportDTO.ManufactureReportDetails[i].SetDynamicFieldValue("snaccountdetail", listSn[0]);
                                // The line reports exactly the serial's quantity, all of it
                                // qualified.
                                manufactureReportDTO.ManufactureReportDetails[i].Quantity = listSn[0].Quantity;
                                manufactureReportDTO.ManufactureReportDetails[i].QualifiedQuantity = manufactureReportDTO.ManufactureReportDetails[i].Quantity;
                                if (manufactureReportDTO.ManufactureReportDetails[i].IsUseProcessSubUnit)
                                {
                                    // Example: quantity 6 at rate 2 gives a process sub-unit
                                    // quantity of 3, formatted by FormatQuantity.
                                    manufactureReportDTO.ManufactureReportDetails[i].ProcessSubUnitQuantity = SCMFormat.FormatQuantity((manufactureReportDTO.ManufactureReportDetails[i].Quantity) / (manufactureReportDTO.ManufactureReportDetails[i].ProcessSubUnitExchangeRate));
                                    manufactureReportDTO.ManufactureReportDetails[i].ProcessSubUnitQualifiedQuantity = SCMFormat.FormatQuantity((manufactureReportDTO.ManufactureReportDetails[i].QualifiedQuantity) / (manufactureReportDTO.ManufactureReportDetails[i].ProcessSubUnitExchangeRate));
                                }
                                //合格数量取负数
                                if (manufactureReportDTO.BusinessType.Code.Equals("PO03") || manufactureReportDTO.BusinessType.Code.Equals("PO04"))
                                {
                                    // Example: for PO03 or PO04, qualified 5 becomes -5, and the
                                    // sub-unit qualified quantity turns negative the same way.
                                    manufactureReportDTO.ManufactureReportDetails[i].QualifiedQuantity = 0 - (manufactureReportDTO.ManufactureReportDetails[i].QualifiedQuantity);
                                    if (manufactureReportDTO.ManufactureReportDetails[i].IsUseProcessSubUnit) { manufactureReportDTO.ManufactureReportDetails[i].ProcessSubUnitQualifiedQuantity = 0 - (manufactureReportDTO.ManufactureReportDetails[i].ProcessSubUnitQualifiedQuantity); }

                                }
                                List<string> fieldNames = new List<string>();
                                if (manufactureReportDTO.ManufactureReportDetails[i].Inventory.IdSnSolution != null)
                                {
                                    var snSolutionDTO = snSolutionService.FindById(manufactureReportDTO.ManufactureReportDetails[i].Inventory.IdSnSolution);
                                    foreach (var snSolutionDetail in snSolutionDTO.SnSolutionDetailDTOs)
                                    {
                                        if (snSolutionDetail.Visible)
                                        {
                                            fieldNames.Add(snSolutionDetail.Name);
                                        }
                                    }
                                }
                                manufactureReportDTO.ManufactureReportDetails[i].SetDynamicFieldValue("snSolutionDTO", fieldNames);
                            }
                        }
                    }
                }
                if (manufactureReportDTO == null || manufactureReportDTO.ManufactureReportDetails.Count <= 0)
                {
                    throw new Exception("单号不存在或不满足生单条件！");
                }
            }

            //处理质检
            if (SCMOption.QT() && manufactureReportDTO.ManufactureReportDetails != null && manufactureReportDTO.ManufactureReportDetails.Count > 0)
            {
                var manufactureOrderBP = ServiceFactory.getService() as IManufactureOrder;
                foreach (var item in manufactureReportDTO.ManufactureReportDetails)
                {
                    if (item.ManufactureOrderDetailId != null)
                    {
                        var order = manufactureOrderBP.FindDetailById(item.ManufactureOrderDetailId);
                        item.SetDynamicFieldValue("qualitytracemethod", order.QualityTraceMethod);
                    }
                    //检测订单详细信息是否绑定了序列号/批次管理的方案
                    //存货参照方案
                    List<string> fieldNames = new List<string>();
                    if (item.Inventory.IdSnSolution != null)
                    {
                        var snSolutionDTO = snSolutionService.FindById(item.Inventory.IdSnSolution);
                        foreach (var snSolutionDetail in snSolutionDTO.SnSolutionDetailDTOs)
                        {
                            if (snSolutionDetail.Visible)
                            {
                                fieldNames.Add(snSolutionDetail.Name);
                            }
                        }
                    }
                    item.SetDynamicFieldValue("snSolutionDTO", fieldNames);

                }
            }

            // Here default quantities apply only for codes PO01 and PO02. The source-selection
            // path checks business type ids instead of codes.
            if (businessTypeDTO.Code == "PO01" || businessTypeDTO.Code == "PO02")
            {
                manufactureReportDTO = UpdateMBQuantity(manufactureReportDTO);
            }

            manufactureReportDTO = MBSetDetailPersonByOperator(manufactureReportDTO);

            //生单的时候，是否自动生成质检物料库存
            manufactureReportDTO.IsProcessAutoQualityInspect = SCMOption.IsQMEnable ? true : false;
            foreach (var detailDTO in manufactureReportDTO.ManufactureReportDetails)
            {
                detailDTO.SetDynamicFieldValue("productbindauth", SCMAuth.HaveFucAuth(VoucherTypeConst.VchCode_ManufactureReport, "ProductMaterialBind"));
            }
            var vchData = tempServer.GetData(convertVoucherFromBarCode.ToVoucherType, manufactureReportDTO);

            returnDictionary["VoucherDto"] = vchData;
            return returnDictionary;
        }

        /// <summary>
        /// Barcode request extended with the start and finish times and the suspend rows the client
        /// sends with the barcode.
        /// </summary>
        public class ManufactureReportConvertVoucherFromBarCode : ConvertVoucherFromBarCode
        {
            public DateTime? StartTime { get; set; }
            public DateTime? FinishTime { get; set; }
            public List<ManufactureReportSuspendDetailDTO> Suspends { get; set; }
        }

        public class ManufactureReportDetailSuspendConvertVoucherFromBarCode
        {
            public DateTime? StartTime { get; set; }
            public DateTime? EndTime { get; set; }
            public PersonDTO Person { get; set; }
        }

        /// <summary>
        /// Only clears flags. isfirstreport becomes false when another report holds the serial for
        /// this order; isfirstreportstrecord becomes false when a stock record exists. Neither is
        /// set true here.
        /// </summary>
        public void isFirstReportSNCode(SnAccountDetailDTO snAccountDetail, object MOID, object voucherid, bool isFindDetail = false)
        {
            String SNMoDoc = "";
            // SNMoDoc stays empty when no voucher id is given.
            if (voucherid != null && voucherid.ToString() != "")
            {
                SNMoDoc = voucherid.ToString();
            }
            var sql = "SELECT top 1 account_b.ID " +
                "FROM dbo.ST_SNAccount_b account_b " +
                "LEFT JOIN dbo.ST_SerialNumber serialnumber ON account_b.IdSerialNumber = serialnumber.id " +
                "WHERE account_b.idVoucherType = 79 AND account_b.MOID = '" + EscapeSql(MOID) + "' AND serialnumber.SNCode = '" + EscapeSql(snAccountDetail.SNCode) + "' AND account_b.VoucherId <> '" + EscapeSql(SNMoDoc) + "'";
            var sqlrec = "SELECT top 1 account_b.ID " +
                "FROM dbo.ST_SNAccount_b account_b " +
                "LEFT JOIN dbo.ST_SerialNumber serialnumber ON account_b.IdSerialNumber = serialnumber.id " +
                "WHERE account_b.idVoucherType = 15 AND account_b.MOID = '" + EscapeSql(MOID) + "' AND serialnumber.SNCode = '" + EscapeSql(snAccountDetail.SNCode) + "'";

            Ufida.T.EAP.Dal.DBSession dBSession = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession();
            Ufida.T.EAP.Data.UFTable ds = dBSession.findTable(sql);
            Ufida.T.EAP.Data.UFTable ds1 = dBSession.findTable(sqlrec);

            //工序汇报专有数据
            if (!isFindDetail && ds != null && ds.DataTable != null && ds.DataTable.Rows.Count > 0)
            {
                snAccountDetail.SetDynamicFieldValue("isfirstreport", false);
            }

            if (ds1 != null && ds1.DataTable != null && ds1.DataTable.Rows.Count > 0)
            {
                snAccountDetail.SetDynamicFieldValue("isfirstreportstrecord", false);
            }
        }

        private void setSerianNumberArchiveInfo(SnAccountDetailDTO accountDetailDTO)
        {
            accountDetailDTO.Warehouse = null;
            accountDetailDTO.Partner = null;
            accountDetailDTO.Project = null;
            accountDetailDTO.Department = null;
        }

        /// <summary>
        /// True only if the serial is among those the order process can still report for this
        /// business type.
        /// </summary>
        public bool getMOtoManufactureReportSnListForState(object MODetailID, object MODetailProcessID, object busiTypeCode, object snCode)
        {
            var serialNumberService = ServiceFactory.getService() as ST.Interface.ISerialNumber;
            UFTable searchTable = null;
            // Requests the reportable serials of this order process, selecting only the serial
            // code column.
            searchTable = serialNumberService.ManufactureReportGenerate(MODetailID, MODetailProcessID, busiTypeCode, "SerialNumberDTO.SNCode AS SerialNumberDTO_SNCode");
            if (searchTable.DataTable != null && searchTable.DataTable.Rows != null && searchTable.DataTable.Rows.Count > 0)
            {
                for (int j = 0; j < searchTable.DataTable.Rows.Count; j++)
                {
                    // Equals on the cell compares it with snCode, so a string cell matches only an
                    // equal string code, case included.
                    if (searchTable.DataTable.Rows[j]["SerialNumberDTO_SNCode"].Equals(snCode))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True only if a report line from this source line has first-article state Qualified.
        /// </summary>
        public bool IsExistsFirstQualityInspectionQualifiedVoucher(object IdsourceVoucherType, object SourceVoucherDetailId)
        {
            if (SourceVoucherDetailId == null) { return false; }
            // Loads only Id and FirstQualityInspectionState of report lines made from this source
            // line.
            List<ManufactureReportDetailDTO> childVouchers = new ManufactureReportBP().FindDetailList("Id,FirstQualityInspectionState", "IdSourceVoucherType = '" + EscapeSql(IdsourceVoucherType) + "' AND SourceVoucherDetailId = '" + EscapeSql(SourceVoucherDetailId) + "'").Cast<ManufactureReportDetailDTO>().ToList();
            if (childVouchers.Count == 0)
            {
                return false;
            }

            var existsDTO = childVouchers.Where(p => p.FirstQualityInspectionState != null && p.FirstQualityInspectionState.Id == SCMEnum.QMFirstQualityInspectionState.Qualified.Id).FirstOrDefault();
            if (existsDTO == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets each serial's trace binds from the order's traced materials and the binds already
        /// stored, using the orderdetailId field.
        /// </summary>
        public void getinfofrommanufactureorder(List<SnAccountDetailDTO> listSn, object detailId, object moprocessdetaidId, string busiType)
        {
            var orderService = ServiceFactory.getService() as IManufactureOrder;
            List<SnAccountDetailTraceBindDTO> bindDTOs = new List<SnAccountDetailTraceBindDTO>();
            // Traced materials of the order line become candidate binds. The same list is shared
            // by every serial in listSn.
            var manufactureOrderMaterialDetailDTOs = orderService.FindDetailById(detailId).ManufactureOrderMaterialDetails;
            foreach (var detailDTO in manufactureOrderMaterialDetailDTOs)
            {
                if (detailDTO.IsNeedQualityTrace)
                {
                    // 物料来自订单子表，都是绑定的
                    bindDTOs.Add(setSnAccountDetailTraceBindDTO(detailDTO));
                }
            }
            var serialNumberService = ServiceFactory.getService() as ST.Interface.ISerialNumber;
            foreach (var snlist in listSn)
            {
                //创建绑定关系list
                List<SnAccountDetailTraceBindDTO> oldBinds = new List<SnAccountDetailTraceBindDTO>();
                // detailId decides whether the lookup runs, but the lookup itself uses the
                // orderdetailId field.
                if (detailId != null)
                {
                    try
                    {
                        // The lookup's last argument is true for PO01/PO02. A failure is logged
                        // and treated as no stored binds.
                        if (busiType.Equals("PO01") | busiType.Equals("PO02"))
                        {
                            // 【生产加工/委外加工】默认查倒序
                            oldBinds = serialNumberService.GetBindIByProductSerialNumberId(VoucherTypeConst.VchCode_ManufactureReport, orderdetailId, snlist.IdSerialNumber, true);
                        }
                        else
                        {
                            oldBinds = serialNumberService.GetBindIByProductSerialNumberId(VoucherTypeConst.VchCode_ManufactureReport, orderdetailId, snlist.IdSerialNumber, false);
                        }
                        foreach (var temp in oldBinds)
                        {
                            //修改绑定list中SN
                            temp.Name = temp.Inventory.Name;
                            setQualityTraceMethod(temp);
                        }
                    }
                    catch (Exception)
                    {
                        // 记录报错日志
                        MPComm.Log($"移动端工序汇报单取已绑定材料关系，调用PC端方法：GetBindIByProductSerialNumberId报错！操作时间：{DateTime.Now},操作员：{Ufida.T.EAP.DataStruct.Context.TPContext.Current.User.UserID.ToString()},堆栈：{new StackTrace().ToString()}", null);
                    }


                }
                //组装所有情况的绑定关系
                setAllBindsInfo(snlist, bindDTOs, oldBinds);
            }
        }
        /// <summary>
        /// Batch takes precedence over SNCode. Only the serial branch goes on to copy the inventory
        /// name.
        /// </summary>
        public void setQualityTraceMethod(SnAccountDetailTraceBindDTO traceBindDTO)
        {
            var seriaEnum = new EnumItem() { Id = "57635", Code = "01" };
            var batchEnum = new EnumItem() { Id = "57636", Code = "02" };
            if (traceBindDTO != null && traceBindDTO.Batch != null)
            {
                traceBindDTO.SetDynamicFieldValue("QualityTraceMethod", batchEnum);
                return;
            }
            else if (traceBindDTO != null && traceBindDTO.SNCode != null)
            {
                traceBindDTO.SetDynamicFieldValue("QualityTraceMethod", seriaEnum);
            }
            if (traceBindDTO.Inventory != null) { traceBindDTO.Name = traceBindDTO.Inventory.Name; }
        }

        public SnAccountDetailTraceBindDTO setSnAccountDetailTraceBindDTO(ManufactureOrderMaterialDetailDTO manufactureOrderMaterialDetail)
        {
            // The bind points to the order material line through IdMaterialRdrecordDetail, set to
            // that line's ID.
            var snAccountDetailTraceBindDTO = new SnAccountDetailTraceBindDTO()
            {
                Inventory = manufactureOrderMaterialDetail.Inventory,
                InventoryId = manufactureOrderMaterialDetail.Idinventory,
                Name = manufactureOrderMaterialDetail.Inventory.Name,
                IdMaterialRdrecordDetail = manufactureOrderMaterialDetail.ID
            };
            snAccountDetailTraceBindDTO.SetDynamicFieldValue("QualityTraceMethod", manufactureOrderMaterialDetail.QualityTraceMethod);
            return snAccountDetailTraceBindDTO;
        }
        /// <summary>
        /// With no stored binds, the order binds are used. Otherwise stored binds come first,
        /// followed by order binds not already matched.
        /// </summary>
        public void setAllBindsInfo(SnAccountDetailDTO snlist, List<SnAccountDetailTraceBindDTO> bindDTOs, List<SnAccountDetailTraceBindDTO> oldBinds)
        {
            List<SnAccountDetailTraceBindDTO> source = new List<SnAccountDetailTraceBindDTO>();
            if (oldBinds.Count <= 0)
            {
                //没有保存过的的绑定关系
                source = bindDTOs;
                // The order bind list itself is assigned, so serials without stored binds share
                // one list object.
                snlist.SnAccountDetailTraceBinds = source;
            }
            else
            {
                // source is a new empty list here, so stored binds come first.
                snlist.SnAccountDetailTraceBinds = source;
                foreach (var temp in oldBinds)
                {
                    snlist.SnAccountDetailTraceBinds.Add(temp);
                }
                // compareList is the same list as oldBinds, so a match that isAlreadyBind removes
                // also disappears from the caller's list. Example: stored 5 and 7 with order 5 and
                // 8 gives 5, 7 and the order bind for 8.
                var compareList = oldBinds;
                foreach (var temp in bindDTOs)
                {
                    if (!isAlreadyBind(temp, compareList))
                    {
                        snlist.SnAccountDetailTraceBinds.Add(temp);
                    }
                }
            }
        }

        /// <summary>
        /// Matches on the same inventory with the same trace kind. A matched stored bind is
        /// removed, so it can pair with only one order bind.
        /// </summary>
        private bool isAlreadyBind(SnAccountDetailTraceBindDTO temp, List<SnAccountDetailTraceBindDTO> oldBinds)
        {
            for (int i = 0; i < oldBinds.Count; i++)
            {
                // Order binds with code 01 match stored binds that have an SNCode. Those with code
                // 02 match stored binds that have a Batch. Both also need the same InventoryId.
                if (((EnumItem)temp.GetDynamicFieldValue("qualitytracemethod")).Code.Equals("01") && oldBinds[i].SNCode != null)
                {
                    if ((temp.InventoryId).Equals(oldBinds[i].InventoryId))
                    {
                        // The method returns right after the removal, so the loop never continues
                        // over the shortened list.
                        oldBinds.Remove(oldBinds[i]);
                        return true;
                    }
                }
                else if (((EnumItem)temp.GetDynamicFieldValue("qualitytracemethod")).Code.Equals("02") && oldBinds[i].Batch != null)
                {
                    if ((temp.InventoryId).Equals(oldBinds[i].InventoryId))
                    {
                        oldBinds.Remove(oldBinds[i]);
                        return true;
                    }
                }
            }
            return false;
        }

        private void setIdManufactureOrderMaterial(SnAccountDetailDTO snAccount)
        {
            // Each bind with a material record detail id takes its order material id from that
            // record detail.
            foreach (var temp in snAccount.SnAccountDetailTraceBinds)
            {
                if (temp.IdMaterialRdrecordDetail != null)
                {
                    var rdrecordInterface = ServiceFactory.getService() as ST.Interface.IReceiveAndDispatch;
                    var rdrecordDetailDto = rdrecordInterface.FindDetailById(temp.IdMaterialRdrecordDetail);
                    temp.IdManufactureOrderMaterial = rdrecordDetailDto.ManufactureOrderMaterialDetailId;
                }
            }
        }

        /// <summary>
        /// isBind is ignored; true is always passed.
        /// </summary>
        public List<SnAccountDetailTraceBindDTO> GetBindIByProductBatch(object productBatch, bool isBind)
        {
            var serialNumberService = ServiceFactory.getService() as ST.Interface.ISerialNumber;
            return serialNumberService.GetBindIByProductBatch(productBatch, true);
        }

    }
}
