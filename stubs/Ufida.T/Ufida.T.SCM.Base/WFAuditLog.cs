// Stand-in for Ufida.T.SCM.Base.WFAuditLog, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public class WFAuditLog
    {
        public int AuditAction { get; set; }
    }
}
