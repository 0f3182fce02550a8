/*
 * Works out whether a manufacture report, or one of its lines, already has downstream vouchers,
 * and checks that its labour amounts and prices agree with recomputed values. The executing checks
 * each run one UNION ALL query across several voucher tables, keyed by report or line ID, and turn
 * the rows into a true/false result. For the whole report they also build a display message. The
 * audit checks build a narrower query for one voucher kind and pass it to
 * IsAutoGenerateVoucherAudit, which queries only when the context's AuditProcessTable flag for
 * that key is set. The price checks call a price-control service, or run two recalculation blocks
 * on cloned rows, and throw a BusinessException on mismatch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AjaxPro;
using Ufida.T.BAP.BusinessApplication.BusinessVoucher;

using Ufida.T.BAP.Base.BusinessPolicy;
using Ufida.T.BAP.Base.PolicyFacade;
using Ufida.T.BAP.BusinessApplication.BusinessVoucher.StateMachineStrategy;
using Ufida.T.BAP.BusinessApplication.DataProcess;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;

using Ufida.T.EAP.MDF;
using Ufida.T.EAP.VoucherDesign.Interface;
using Ufida.T.MP.BE;
using Ufida.T.MP.DTO;
using Ufida.T.MP.Enums;
using Ufida.T.OM.Interface;
using Ufida.T.Process.Base;

using Ufida.T.RE.DTO;

using Ufida.T.ST.DTO;
using Ufida.T.ST.DTO.Enums;
using Ufida.T.SW.DTO;
using Ufida.T.SW.Interface;
using Ufida.T.UA.CO;
using Ufida.T.PW.DTO;
namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 生产报告Adapter
    /// </summary>
    public partial class ManufactureReportBP : BusinessVoucherBpBase<ManufactureReport, ManufactureReportDTO>
    {
        /// <summary>
        /// 判断生产报告单下推的报检单，产成品入库单、委外费用单、工资核算单、检验单是否存在
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="executingInfo">业务执行信息</param>
        /// <returns></returns>
        public bool IsExecuting(ManufactureReportDTO dto, ref string executingInfo)
        {
            // executingInfo is cleared first so a caller's earlier text never survives into the
            // result, even when nothing is found.
            executingInfo = string.Empty;
            bool result = false;
            IList<string> infoList = new List<string>();
            // Each UNION ALL branch returns (voucher type name, voucher code) pairs for one kind
            // of downstream voucher linked to this report ID. The inspection and inbound branches
            // exclude rows with isAutoGenerateByMR = 1. The expense, wage and inspection-record
            // branches have no such filter. A voucher with several matching lines appears once per
            // line, and the grouping below collapses those repeats.
            string sqlStr =
$@"
--成品报检单
SELECT VoucherType.[name],headDTO.code FROM dbo.QM_QualityArrival headDTO
LEFT JOIN QM_QualityArrival_b detail ON headDTO.id = detail.idQualityArrivalDTO
LEFT JOIN dbo.SM_VoucherType VoucherType ON headDTO.idvouchertype= VoucherType.ID
WHERE
VoucherType.code= 'QM10' AND headDTO.isAutoGenerateByMR= 0 AND detail.ManufactureReportId = {dto.ID.ToString()}
UNION ALL
--产成品入库单
SELECT VoucherType.[name],headDTO.code FROM dbo.ST_RDRecord headDTO
LEFT JOIN ST_RDRecord_b detail ON headDTO.id = detail.idRDRecordDTO
LEFT JOIN dbo.SM_VoucherType VoucherType ON headDTO.idvouchertype= VoucherType.ID
WHERE
VoucherType.code= 'ST1002' AND headDTO.isAutoGenerateByMR= 0 AND detail.ManufactureReportId = {dto.ID.ToString()}
UNION ALL
--委外费用单
SELECT VoucherType.[name],headDTO.code FROM dbo.OM_OutSourceExpenseVoucher headDTO
LEFT JOIN OM_OutSourceExpenseVoucher_b detail ON headDTO.id = detail.IdOutSourceExpenseVoucherDTO
LEFT JOIN dbo.SM_VoucherType VoucherType ON VoucherType.Code= 'OM09'
LEFT JOIN dbo.SM_VoucherType SourceVoucherType ON SourceVoucherType.ID= detail.IdsourceVoucherType
WHERE
SourceVoucherType.Code= 'MR10' AND detail.SourceVoucherId = {dto.ID.ToString()} 
UNION ALL
--计件工资核算单
SELECT VoucherType.[name],headDTO.code FROM dbo.PW_PieceWageSettleVoucher headDTO
INNER JOIN PW_PieceWageSettleVoucher_b detail ON headDTO.id = detail.idPieceWageSettleVoucherDTO
AND headDTO.PWVouType = 56608
LEFT JOIN dbo.SM_VoucherType VoucherType ON VoucherType.Code= 'PW01'
WHERE
detail.ManufactureReportId = {dto.ID.ToString()}
UNION ALL
--特殊工资核算单
SELECT VoucherType.[name],headDTO.code FROM dbo.PW_PieceWageSettleVoucher headDTO
INNER JOIN PW_PieceWageSettleVoucher_b detail ON headDTO.id = detail.idPieceWageSettleVoucherDTO
AND headDTO.PWVouType = 56610
LEFT JOIN dbo.SM_VoucherType VoucherType ON VoucherType.Code= 'PW05'
WHERE
detail.ManufactureReportId = {dto.ID.ToString()} 
UNION ALL
--计时工资核算单
SELECT VoucherType.[name],headDTO.code FROM dbo.PW_PieceWageSettleVoucher headDTO
INNER JOIN PW_PieceWageSettleVoucher_b detail ON headDTO.id = detail.idPieceWageSettleVoucherDTO
AND headDTO.PWVouType = 56609
LEFT JOIN dbo.SM_VoucherType VoucherType ON VoucherType.Code= 'PW04'
WHERE
detail.ManufactureReportId = {dto.ID.ToString()}
UNION ALL
--首件报检单
SELECT VoucherType.[name],headDTO.code FROM dbo.QM_QualityArrival headDTO
LEFT JOIN QM_QualityArrival_b detail ON headDTO.id = detail.idQualityArrivalDTO
LEFT JOIN dbo.SM_VoucherType VoucherType ON headDTO.idvouchertype= VoucherType.ID
WHERE
VoucherType.code= 'QM07' AND headDTO.isAutoGenerateByMR= 0 AND detail.ManufactureReportId = {dto.ID.ToString()}
UNION ALL
--工序报检单
SELECT VoucherType.[name],headDTO.code FROM dbo.QM_QualityArrival headDTO
LEFT JOIN QM_QualityArrival_b detail ON headDTO.id = detail.idQualityArrivalDTO
LEFT JOIN dbo.SM_VoucherType VoucherType ON headDTO.idvouchertype= VoucherType.ID
WHERE
VoucherType.code= 'QM09' AND headDTO.isAutoGenerateByMR= 0 AND detail.ManufactureReportId = {dto.ID.ToString()}
UNION ALL
--生产过程检验单
SELECT VoucherType.[name],headDTO.code FROM dbo.QM_QualityInspect headDTO
LEFT JOIN QM_QualityInspect_b detail ON headDTO.id = detail.idQualityInspectDTO
LEFT JOIN dbo.SM_VoucherType VoucherType ON headDTO.idvouchertype= VoucherType.ID
WHERE
VoucherType.code= 'QM16' AND detail.ManufactureReportId = {dto.ID.ToString()} ";
             
              
            DataTable dt = DBSessionFactory.getDBSession().findDataTable(sqlStr);
            // Maps each voucher type name to its distinct codes, keeping the codes in the order
            // they are first seen.
            Dictionary<string, IList<string>> dic= new Dictionary<string, IList<string>>();
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow row = dt.Rows[i];
                    IList<string> codeList = new List<string>();
                    if (dic.ContainsKey(row["name"].ToString()))
                    {
                        codeList = dic[row["name"].ToString()];
                    }
                    // The code reads "Code" although the query selects "code". DataRow column
                    // lookup falls back to case-insensitive matching, so both refer to the same
                    // column. A code already in the list is skipped.
                    if (!codeList.Contains(row["Code"].ToString()))
                    {
                        codeList.Add(row["Code"].ToString());
                    }
                    // A new list is stored only the first time a name appears. Later rows add to
                    // that stored list through the reference fetched above.
                    if (!dic.ContainsKey(row["name"].ToString()))
                    {
                        dic.Add(row["name"].ToString(),codeList);
                    }
                }
                // Any row at all marks the report as executing. Example: rows
                // (A,X1),(A,X2),(A,X1),(B,Y1) give {A:[X1,X2], B:[Y1]} and the lines "A：X1,X2" and
                // "B：Y1".
                result = true;
                foreach (var key in dic.Keys)
                {
                    IList<string> codeList= dic[key];
                    string info = key + "：" + string.Join(",", codeList);
                    infoList.Add(info);
                }
            }
            // BusinessType is loaded from its ID when only the ID is present, because the loop
            // below reads BusinessType.Code. The DTO passed in is modified in place.
            if (dto.BusinessType == null && dto.IdbusinessType != null)
            {
                dto.BusinessType = AAInforHelper.GetBusiType(dto.IdbusinessType);
            }
            IList<int> rowIndex= new List<int>();
            foreach (ManufactureReportDetailDTO detail in dto.ManufactureReportDetails)
            {
                // This check applies only to business types PO02 and PO04. For them, any line that
                // has a DocId counts as executing.
                if (dto.BusinessType.Code == "PO02"
                        || dto.BusinessType.Code == "PO04")
                {
                   

                    if (detail.DocId!= null)
                    {
                        // The line Code is parsed as an integer and increased by one to give the
                        // displayed row number, e.g. Code "2" becomes row 3.
                        rowIndex.Add(int.Parse(detail.Code) + 1);
                        result = true;
                    }
                }
            }
            if(rowIndex.Count >0)
            {
                // The resource text is a format string whose {0} receives the comma-joined row
                // numbers, e.g. "3,5".
                string message= ResourceHelper.GetResourceValue("MP", "MP_ManufactureReportGenerateDoc");
                infoList.Add(string.Format(message, string.Join(",", rowIndex)));
            }
            // Messages are joined with an HTML line break, so executingInfo is meant for HTML
            // display. It stays empty when nothing matched.
            executingInfo= string.Join("<br />", infoList);
            return result;
        }

        /// <summary>
        /// 判断生产报告行下推的报检单，产成品入库单、委外费用单、工资核算单、检验单是否执行中。
        /// </summary>
        /// <param name="reportDetailId"></param>
        /// <returns></returns>
        public bool IsManufactureReportDetailExecuting(string reportDetailId)
        {
            bool result = false;
            long detailId;
            // A non-numeric ID returns false without querying, and only the parsed long is placed
            // into the SQL.
            if (!long.TryParse(reportDetailId, out detailId))
            {
                return result;
            }
            string sqlStr =
$@"
--成品报检单
SELECT VoucherType.[name],headDTO.code FROM dbo.QM_QualityArrival headDTO
LEFT JOIN QM_QualityArrival_b detail ON headDTO.id = detail.idQualityArrivalDTO
LEFT JOIN dbo.SM_VoucherType VoucherType ON headDTO.idvouchertype= VoucherType.ID
WHERE
VoucherType.code= 'QM10' AND ((headDTO.isAutoGenerateByMR= 1 AND headDTO.voucherState = 189) OR headDTO.isAutoGenerateByMR = 0) AND detail.manufactureReportDetailId = {detailId}
UNION ALL
--产成品入库单
SELECT VoucherType.[name],headDTO.code FROM dbo.ST_RDRecord headDTO
LEFT JOIN ST_RDRecord_b detail ON headDTO.id = detail.idRDRecordDTO
LEFT JOIN dbo.SM_VoucherType VoucherType ON headDTO.idvouchertype= VoucherType.ID
WHERE
VoucherType.code= 'ST1002' AND ((headDTO.isAutoGenerateByMR= 1 AND headDTO.voucherState = 189) OR headDTO.isAutoGenerateByMR = 0) AND detail.manufactureReportDetailId = {detailId}
UNION ALL
--委外费用单
SELECT VoucherType.[name],headDTO.code FROM dbo.OM_OutSourceExpenseVoucher headDTO
LEFT JOIN OM_OutSourceExpenseVoucher_b detail ON headDTO.id = detail.IdOutSourceExpenseVoucherDTO
LEFT JOIN dbo.SM_VoucherType VoucherType ON VoucherType.Code= 'OM09'
LEFT JOIN dbo.SM_VoucherType SourceVoucherType ON SourceVoucherType.ID= detail.IdsourceVoucherType
WHERE
SourceVoucherType.Code= 'MR10' AND detail.SourceVoucherDetailId = {detailId}
UNION ALL
--计件工资核算单
SELECT VoucherType.[name],headDTO.code FROM dbo.PW_PieceWageSettleVoucher headDTO
INNER JOIN PW_PieceWageSettleVoucher_b detail ON headDTO.id = detail.idPieceWageSettleVoucherDTO
AND headDTO.PWVouType = 56608
LEFT JOIN dbo.SM_VoucherType VoucherType ON VoucherType.Code= 'PW01'
WHERE
detail.ManufactureReportDetailId = {detailId}
UNION ALL
--特殊工资核算单
SELECT VoucherType.[name],headDTO.code FROM dbo.PW_PieceWageSettleVoucher headDTO
INNER JOIN PW_PieceWageSettleVoucher_b detail ON headDTO.id = detail.idPieceWageSettleVoucherDTO
AND headDTO.PWVouType = 56610
LEFT JOIN dbo.SM_VoucherType VoucherType ON VoucherType.Code= 'PW05'
WHERE
detail.ManufactureReportDetailId = {detailId}
UNION ALL
--计时工资核算单
SELECT VoucherType.[name],headDTO.code FROM dbo.PW_PieceWageSettleVoucher headDTO
INNER JOIN PW_PieceWageSettleVoucher_b detail ON headDTO.id = detail.idPieceWageSettleVoucherDTO
AND headDTO.PWVouType = 56609
LEFT JOIN dbo.SM_VoucherType VoucherType ON VoucherType.Code= 'PW04'
WHERE
detail.ManufactureReportDetailId = {detailId}
UNION ALL
--首件报检单
SELECT VoucherType.[name],headDTO.code FROM dbo.QM_QualityArrival headDTO
LEFT JOIN QM_QualityArrival_b detail ON headDTO.id = detail.idQualityArrivalDTO
LEFT JOIN dbo.SM_VoucherType VoucherType ON headDTO.idvouchertype= VoucherType.ID
WHERE
VoucherType.code= 'QM07' AND ((headDTO.isAutoGenerateByMR= 1 AND headDTO.voucherState = 189) OR headDTO.isAutoGenerateByMR = 0) AND detail.ManufactureReportDetailId = {detailId}
UNION ALL
--工序报检单
SELECT VoucherType.[name],headDTO.code FROM dbo.QM_QualityArrival headDTO
LEFT JOIN QM_QualityArrival_b detail ON headDTO.id = detail.idQualityArrivalDTO
LEFT JOIN dbo.SM_VoucherType VoucherType ON headDTO.idvouchertype= VoucherType.ID
WHERE
VoucherType.code= 'QM09' AND ((headDTO.isAutoGenerateByMR= 1 AND headDTO.voucherState = 189) OR headDTO.isAutoGenerateByMR = 0) AND detail.ManufactureReportDetailId = {detailId}
UNION ALL
--生产过程检验单
SELECT VoucherType.[name],headDTO.code FROM dbo.QM_QualityInspect headDTO
LEFT JOIN QM_QualityInspect_b detail ON headDTO.id = detail.idQualityInspectDTO
LEFT JOIN dbo.SM_VoucherType VoucherType ON headDTO.idvouchertype= VoucherType.ID
WHERE
VoucherType.code= 'QM16' AND detail.ManufactureReportDetailId = {detailId} ";
            
            DataTable dt = DBSessionFactory.getDBSession().findDataTable(sqlStr);
            // Only the row count matters here; the names and codes returned are ignored.
            if (dt.Rows.Count > 0)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 通过制造订单下推过来的生产订单，工作中心启动排程前，不允许编辑列表中的生产数量列
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public bool IsFromManufactureOrderBeforeStartDispatching(ManufactureReportDTO dto)
        {
            return false;
        }

        /// <summary>
        /// 是否启用车间排程启动
        /// </summary>
        /// <returns></returns>
        private bool IsStartDispatching()
        {
            // Reads the account-level boolean option "SmartWorkshop" of module "SM".
            return SCM.Base.SCMOption.GetBoolAccValue("SM", "SmartWorkshop");
        }

        /// <summary>
        /// 检查成品入库单是否执行中
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public bool IsProductReceiveAudit(ManufactureReportDTO dto)
        {
            IList<string> voucherCode= new List<string>();
            // This overload discards the codes. The list created above is replaced by the out
            // argument.
            return IsProductReceiveAudit(dto, out voucherCode);
        }
        /// <summary>
        /// 检查成品入库单是否执行中
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="voucherCode"></param>
        /// <returns></returns>
        public bool IsProductReceiveAudit(ManufactureReportDTO dto, out IList<string> voucherCode)
        {
            voucherCode = new List<string>();

            string sqlStr =
$@"SELECT headDTO.code FROM dbo.ST_RDRecord headDTO
LEFT JOIN ST_RDRecord_b detail ON headDTO.id = detail.idRDRecordDTO
LEFT JOIN dbo.SM_VoucherType VoucherType ON headDTO.idvouchertype= VoucherType.ID
WHERE
VoucherType.code= 'ST1002' AND detail.ManufactureReportId = {dto.ID.ToString()} AND headDTO.isAutoGenerateByMR= 1 AND headDTO.VoucherState=189";
            return IsAutoGenerateVoucherAudit(dto, out voucherCode, "ST1002", sqlStr);
        }

        /// <summary>
        /// 判断成品报检单是否已审公式
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public bool IsQualityArrivalAudit(ManufactureReportDTO dto)
        {
            IList<string> voucherCode = new List<string>();
            return IsQualityArrivalAudit(dto, out voucherCode);
        }

        /// <summary>
        /// 判断成品报检单是否已审公式
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="voucherCode"></param>
        /// <returns></returns>
        public bool IsQualityArrivalAudit(ManufactureReportDTO dto, out IList<string> voucherCode)
        {
            voucherCode = new List<string>();

            // The query has the same shape as the inbound check, for 'QM10' vouchers, with the
            // flag key "QM10".
            string sqlStr =
$@"SELECT headDTO.code FROM dbo.QM_QualityArrival headDTO
LEFT JOIN QM_QualityArrival_b detail ON headDTO.id = detail.idQualityArrivalDTO
LEFT JOIN dbo.SM_VoucherType VoucherType ON headDTO.idvouchertype= VoucherType.ID
WHERE
VoucherType.code= 'QM10' AND detail.ManufactureReportId = {dto.ID.ToString()} AND headDTO.isAutoGenerateByMR= 1 AND headDTO.VoucherState=189";
            return IsAutoGenerateVoucherAudit(dto, out voucherCode, "QM10", sqlStr);
        }

        /// <summary>
        /// 判断工序转移单是否已审公式
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public bool IsProcessTransferAudit(ManufactureReportDTO dto)
        {
            IList<string> voucherCode = new List<string>();
            return IsProcessTransferAudit(dto, out voucherCode);
        }

        /// <summary>
        /// 判断工序转移单是否已审公式
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="voucherCode"></param>
        /// <returns></returns>
        public bool IsProcessTransferAudit(ManufactureReportDTO dto, out IList<string> voucherCode)
        {
            voucherCode = new List<string>();
            // No voucher-type join is needed because the table holds only one kind of voucher.
            // ISNULL treats a missing IsAutoGenerateByMR as 0, so those rows are excluded. The
            // flag key passed is "MR20".
            string sqlStr =
$@"SELECT headDTO.code FROM dbo.SW_ProcessTransfer headDTO
LEFT JOIN SW_ProcessTransfer_b detail ON headDTO.id = detail.idProcessTransferDTO
WHERE
detail.ManufactureReportId = {dto.ID.ToString()} AND ISNULL(headDTO.IsAutoGenerateByMR,0)= 1 AND headDTO.VoucherState=189";
            return IsAutoGenerateVoucherAudit(dto, out voucherCode, "MR20", sqlStr);
        }

        /// <summary>
        /// 判断自动生成单据是否已审公式
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="voucherCode"></param>
        /// <param name="voucherTypeCode"></param>
        /// <param name="sqlStr"></param>
        /// <returns></returns>
        public bool IsAutoGenerateVoucherAudit(ManufactureReportDTO dto, out IList<string> voucherCode, string voucherTypeCode, string sqlStr)
        {
            // voucherCode is always assigned. It stays empty unless the query runs and returns
            // rows.
            voucherCode = new List<string>();
            bool result = false;
            // The context flag for this voucher-type key gates everything. When the flag is false,
            // the SQL is never run and the method returns false.
            bool isGenerateVoucherAudit = this.BusinessContext.AuditProcessTable[voucherTypeCode];
            if (isGenerateVoucherAudit)
            {//如果配置了自动下推生成单据立即审核
                DataTable ablyCount = DBSessionFactory.getDBSession().findDataTable(sqlStr);
                if (ablyCount != null && ablyCount.Rows.Count > 0)
                {
                    result = true;
                    string strInfo = string.Empty;
                    foreach (DataRow row in ablyCount.Rows)
                    {
                        // The first column holds the voucher code. A voucher that matches through
                        // several lines is recorded once.
                        strInfo = Convert.ToString(row[0]);
                        if (!voucherCode.Contains(strInfo))
                        {
                            voucherCode.Add(strInfo);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// When isCheck is false, the method returns early unless the DTO carries IsFromList or
        /// IsFromToDoList. It also returns early whenever IsHaveWFAudit is set, because &amp;&amp;
        /// binds tighter than ||. When isCheck is true, these markers are not consulted.
        /// </summary>
        protected void IsHighestPriceControlPass(Ufida.T.EAP.Domains.DTO dto, bool isCheck = false)
        {
            if (isCheck == false)
            {
                if (dto.GetDynamicFieldValue("IsFromList") == null && dto.GetDynamicFieldValue("IsFromToDoList") == null || dto.GetDynamicFieldValue("IsHaveWFAudit") != null)
                {
                    return;
                }
            }

            // The price control runs when isCheck forces it or when the outsourcing price-control
            // occasion option equals "AUDIT".
            if (isCheck || SCM.Base.SCMOption.GetHPPriceControlOccasionOutSource() == "AUDIT")
            {
                IOutSourcePriceControl service = ServiceFactory.getService() as IOutSourcePriceControl;
                // With a workflow audit process, the GZQ variant is called and this method throws
                // nothing itself. Otherwise, any returned action other than the string "NULL"
                // aborts with a BusinessException.
                if (HasWFAuditProcess)
                {
                    service.HighestPriceControlForGZQ(dto);
                }
                else
                {
                    UFTable msg;
                    string action;
                    service.HighestPriceControl(dto, out msg, out action);
                    if (action != "NULL")
                    {
                        throw new BusinessException("OM_ClientTip_Common_PriceControl_AUDIT");
                    }
                }

            }
        }

        private bool IsChanged(ManufactureReportDTO dto)
        {
            // The dynamic field is read twice. A null or false value yields false.
            if (dto.GetFieldValue("IsChanged") != null && (bool)dto.GetFieldValue("IsChanged"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Recomputes each detail's amount and labour price from the pricing settings and compares
        /// them with the stored values. On mismatch it throws, listing the 1-based row positions.
        /// </summary>
        protected void CheckAmountLaborPrice(ManufactureReportDTO dto)
        {
            Request request = new Request();
            List<ManufactureReportDetailDTO> amountList = new List<ManufactureReportDetailDTO>();
            List<ManufactureReportDetailDTO> priceList = new List<ManufactureReportDetailDTO>();

            foreach (var item in dto.ManufactureReportDetails)
            {
                // The work is done on clones so the DTO's own rows keep the entered values for the
                // comparison below.
                ManufactureReportDetailDTO clone = (ManufactureReportDetailDTO)item.Clone();
                clone.SetDynamicFieldValue("VoucherDateForLabourPricing", dto.VoucherDate);
                request.Param["dto"] = clone;
                // SyncReferenceProcessor fills reference-derived values into the clone, using the
                // voucher date set above. LaborPrice then takes the sub-unit price when the line
                // uses process sub-units.
                new Ufida.T.Process.Base.SyncReferenceProcessor().Execute(request);
                clone.SetDynamicFieldValue("LaborPrice", (item.IsUseProcessSubUnit ? clone.ProcessSubUnitLabourPrice : clone.LabourPrice));
                clone.SetDynamicFieldValue("TypeOfLabourPriceSource", clone.SalaryType);
                clone.SetDynamicFieldValue("Amount", clone.Amount);
                amountList.Add(clone);
                // Each recalculation block gets its own copy so that one block's changes to a row
                // never feed into the other's result. amountList yields recomputed amounts and
                // priceList yields recomputed prices.
                priceList.Add((ManufactureReportDetailDTO)clone.Clone());
            }

            request = new Request();
            request.Param["CanLaborPriceList"] = amountList;
            // This block recalculates amounts from the price settings. The next block recalculates
            // prices from amounts, and each works on its own list.
            new ReCalculateWorkAmountByLaborPriceSettingBlock().Execute(request);

            request = new Request();
            request.Param["CanLaborPriceList"] = priceList;
            new ReCalculateLaborPriceByWorkAmountBlock().Execute(request);

            string invalidRows = string.Empty;
            foreach (var item in dto.ManufactureReportDetails)
            {
                // Recomputed rows are matched back to the originals by Code. If codes repeat, the
                // first clone with that code is used for every matching row.
                ManufactureReportDetailDTO amountDetail = amountList.FirstOrDefault(o => o.Code == item.Code);
                ManufactureReportDetailDTO priceDetail = priceList.FirstOrDefault(o => o.Code == item.Code);
                if (!item.IsUseProcessSubUnit)
                {
                    // A row is rejected only when both the amount and the price differ. Example:
                    // stored amount 90 and price 5, recomputed amount 100 and price 5, passes
                    // because the price still matches.
                    if (amountDetail.Amount != item.Amount
                    && priceDetail.LabourPrice != item.LabourPrice)
                    {
                        // The 1-based position comes from IndexOf, and each position is followed
                        // by the "、" separator.
                        invalidRows += (dto.ManufactureReportDetails.IndexOf(item) + 1).ToString() + "、";
                    }
                }
                else
                {
                    // Sub-unit lines are also rejected when the amount and the sub-unit price both
                    // differ, even if the base price matches.
                    if ((amountDetail.Amount != item.Amount && priceDetail.LabourPrice != item.LabourPrice) ||
                        (amountDetail.Amount != item.Amount && priceDetail.ProcessSubUnitLabourPrice != item.ProcessSubUnitLabourPrice))
                    {
                        invalidRows += (dto.ManufactureReportDetails.IndexOf(item) + 1).ToString() + "、";
                    }
                }
            }

            if (invalidRows.Length > 0)
            {
                // The trailing separator is removed, so rows 1 and 3 give "1、3" as the exception
                // argument.
                invalidRows = invalidRows.Substring(0, invalidRows.Length - 1);
                throw new BusinessException("MP_ManufactureReportAmountLabourPriceNotMatch", invalidRows);
            }
        }
    }
}
