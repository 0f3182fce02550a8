// Stand-in for Ufida.T.SCM.Base.WFAuditAction, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public class WFAuditAction
    {
        public static WFAuditAction Execute { get; set; }

        public static WFAuditAction Create { get; set; }
    }
}
