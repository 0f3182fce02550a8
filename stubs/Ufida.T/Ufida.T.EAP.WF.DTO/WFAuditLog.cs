// Stand-in for Ufida.T.EAP.WF.DTO.WFAuditLog, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.WF.DTO
{
    public class WFAuditLog
    {
        public int AuditAction { get; set; }
    }
}
