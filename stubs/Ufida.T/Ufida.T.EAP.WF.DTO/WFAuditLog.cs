// Stand-in for Ufida.T.EAP.WF.DTO.WFAuditLog, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.WF.DTO
{
    public class WFAuditLog
    {
        public int AuditAction { get; set; }

        public DateTime AuditTime { get; set; }

        public string AuditorID { get; set; }

        public string AuditorName { get; set; }

        public string Opinion { get; set; }
    }
}
