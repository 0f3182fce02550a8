// Stand-in for the service of the reports' manual send rules (IReportManualSend), which no part holds: the rules are
// kept in memory by their ID; a new rule without an ID is given one.
using System;
using System.Collections.Generic;

namespace Ufida.T.SM.MessageCenter.Interface
{
    public class ReportManualSend : IReportManualSend
    {
        private readonly Dictionary<string, Ufida.T.SM.MessageCenter.DTO.ReportManualSendRuleDTO> rules =
            new Dictionary<string, Ufida.T.SM.MessageCenter.DTO.ReportManualSendRuleDTO>();

        public void Create(Ufida.T.SM.MessageCenter.DTO.ReportManualSendRuleDTO dto)
        {
            if (string.IsNullOrEmpty(Convert.ToString(dto.ID)))
            {
                dto.ID = Guid.NewGuid().ToString();
            }
            lock (rules)
            {
                rules[dto.ID.ToString()] = dto;
            }
        }

        /// <summary>Replaces the rule of the DTO's ID (deleting the one kept) with the DTO.</summary>
        public void CreateBeforeDelete(Ufida.T.SM.MessageCenter.DTO.ReportManualSendRuleDTO dto)
        {
            lock (rules)
            {
                rules.Remove(Convert.ToString(dto.ID));
            }
            Create(dto);
        }
    }
}
