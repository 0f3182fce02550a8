/*
 * Enforces a source-document quantity control when a manufacture report is saved. Execute reads
 * the report DTO from the parameter dictionary under "dto". If the MP account option for the
 * control is on and the report's SourceQuantitySubmit field is false, it asks ManufactureReportBP
 * for error details. When any are returned, it builds a BusinessException with code MR_MB00003, a
 * message joined with break tags, the detail list and flags taken from the control-mode option,
 * and throws it. When the option is off, the field is true, or no errors come back, Execute
 * returns without effect.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ufida.T.SCM.BusinessApplication.Processor;
using Ufida.T.MP.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.BusinessApplication.ExtensionService;
using Ufida.T.Process.Base.Service;
using Ufida.T.Process.Base;
using Ufida.T.Process.Base.Algorithm;
using Ufida.T.AA.DTO;
using Ufida.T.DI.DTO;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.SCM.Base.CtlFieldItemDef;
using Ufida.T.EAP.Domains;
using Ufida.T.AA.DTO.PriceStrategy;
using Ufida.T.EAP.BillTypeAgent.Base;
using Ufida.T.UA.MP;
using Ufida.T.ST.DTO;
using Ufida.T.SCM.DTO;

namespace Ufida.T.MP.BP
{
    public class ManufactureReportSourceQuantityControlProcessor : BaseProcessor
    {
        /// <summary>
        /// paramsDic must hold a ManufactureReportDTO under the key "dto", which RealExecute reads
        /// back through paramsDic.
        /// </summary>
        public ManufactureReportSourceQuantityControlProcessor(Dictionary<string, object> paramsDic) : base(paramsDic)
        {
        }

        public override void Execute()
        {
            RealExecute();
        }

        /// <summary>
        /// 制造报工源头单据数量控制设置
        /// 当调量取自来源单据制造报工时
        /// </summary>
        private void RealExecute()
        {
            // 来源单据类型数量控制
            ManufactureReportDTO manufactureReportDto = paramsDic["dto"] as ManufactureReportDTO;
            // The field's text must parse as a Boolean ("True" or "False", in any case), or
            // bool.Parse throws before any check runs. When it is true, the whole control is
            // skipped.
            bool sourceQuantitySubmit = bool.Parse(manufactureReportDto.GetFieldValue("SourceQuantitySubmit").ToString());
            if (SCMOption.GetBoolAccValue("MP", "ManufactureReportSourceQuantityControl") && !sourceQuantitySubmit)
            {
                BusinessException be = GetManufactureReportSourceQuantityControlException(manufactureReportDto);
                if (be == null)
                    return;

                // Only mode "1" is copied into the exception data, as "1". Any other mode,
                // including "0", records an empty string.
                if (SCMOption.GetAccInformationDTO("MP", "ManufactureReportSourceQuantityControlMode").Value == "1")
                {
                    be.Data.Add("ManufactureReportSourceQuantityControlMode", SCMOption.GetAccInformationDTO("MP", "ManufactureReportSourceQuantityControlMode").Value);
                }
                else
                {
                    be.Data.Add("ManufactureReportSourceQuantityControlMode", string.Empty);
                }
                // This flag is added to every thrown exception, next to QuantitySubmit. A report
                // whose SourceQuantitySubmit field arrives as true skips this control at the check
                // above.
                be.Data.Add("SourceQuantitySubmit", true);
                throw be;
            }
        }

        /// <summary>
        /// 获取"制造报工来源数量控制"的异常
        /// </summary>
        /// <param name="dto">正在保存的制造报工单</param>
        /// <returns>如果失败，则返回异常，否则返回null</returns>
        private BusinessException GetManufactureReportSourceQuantityControlException(ManufactureReportDTO dto)
        {
            if (SCMOption.GetBoolAccValue("MP", "ManufactureReportSourceQuantityControl"))
            {
                ManufactureReportBP bp = new ManufactureReportBP();
                // Each returned DTO describes one failing entry and carries an errorMessage
                // dynamic field used for the message text. An empty list means the report passes
                // and null is returned.
                IList<Ufida.T.EAP.Domains.DTO> errorDetailList = bp.CheckManufactureReportSourceQuantityControl(dto);
                if (errorDetailList.Count > 0)
                {
                    BusinessException be = new BusinessException();
                    be.OperatingValue = GetManufactureReportSourceQuantityControlMessage(errorDetailList);
                    be.ErrorCode = "MR_MB00003";
                    be.Data.Add("DetailList", errorDetailList);

                    // Mode "0" sets IsPrompt to "true". Mode "1" stores the mode value "1" under
                    // ControlModePwd. Any other value sets IsPrompt to "false" and leaves
                    // ControlModePwd empty.
                    if (SCMOption.GetAccInformationDTO("MP", "ManufactureReportSourceQuantityControlMode").Value.Equals("0"))
                    {
                        be.Data.Add("IsPrompt", "true");
                    }
                    else if (SCMOption.GetAccInformationDTO("MP", "ManufactureReportSourceQuantityControlMode").Value.Equals("1"))
                    {
                        be.Data.Add("ControlModePwd", SCMOption.GetAccInformationDTO("MP", "ManufactureReportSourceQuantityControlMode").Value);
                    }
                    else
                    {
                        be.Data.Add("IsPrompt", "false");
                        be.Data.Add("ControlModePwd", string.Empty);
                    }

                    be.Data.Add("QuantitySubmit", true);
                    return be;
                }
            }
            return null;
        }

        /// <summary>
        /// 错误信息
        /// </summary>
        private string GetManufactureReportSourceQuantityControlMessage(IList<Ufida.T.EAP.Domains.DTO> errorDetailList)
        {
            StringBuilder msgString = new StringBuilder();

            // Each message is preceded by a break tag, so messages "A" and "B" give
            // "<br/>A<br/>B", which starts with a break.
            for (int i = 0; i < errorDetailList.Count; i++)
            {
                msgString.Append("<br/>");
                msgString.Append(errorDetailList[i].GetDynamicFieldValue("errorMessage"));
            }
            return msgString.ToString();
        }
    }
}
