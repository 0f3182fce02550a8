/*
 * Fills the head of a new manufacturing report with defaults from the current session. It marks
 * the DTO as new, records the logged-in user as maker and dates the voucher from the login date.
 * It then clears every reviser and auditor field and sets the voucher state from an enum lookup by
 * code.
 */
using System;
using System.Collections.Generic;

using Ufida.T.SCM.BusinessApplication.Processor;
using Ufida.T.MP.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.Domains;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 设置制造报工单表头默认值。
    /// </summary>
    public class SetManufactureReportDefaultHeadProcessor : BaseProcessor
    {
        public SetManufactureReportDefaultHeadProcessor(Dictionary<string, object> paramsDic) : base(paramsDic)
        { }

        public override void Execute()
        {
            RealExecute();
        }

        /// <summary>
        /// 设置制造报工单表头默认值
        /// </summary>
        private void RealExecute()
        {
            ManufactureReportDTO dto = paramsDic["dto"] as ManufactureReportDTO;
            dto.Status = DTOStatus.New;
            dto.MakerId = SCMSystem.GetUserID();
            dto.Maker = SCMSystem.GetUserName();
            dto.VoucherDate = SCMDate.GetLoginDate();
            dto.MadeDate = SCMDate.GetLoginDate();
            dto.CreatedTime = DateTime.Now;
            // DateTime.MinValue stands for "no update or audit time yet" on a report that has not
            // been saved.
            dto.Updated = DateTime.MinValue;
            dto.Reviser = null;
            dto.AuditorId = null;
            dto.Auditor = null;
            dto.AuditedDate = DateTime.MinValue;
            dto.AuditedTime = DateTime.MinValue;
            dto.VoucherState = SCMEnum.GetEnumValue("VoucherState", "00");
        }
    }
}
