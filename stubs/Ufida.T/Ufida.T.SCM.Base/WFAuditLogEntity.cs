// Stand-in for Ufida.T.SCM.Base.WFAuditLogEntity, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public class WFAuditLogEntity
    {
        public static dynamic GetInstance(Ufida.T.EAP.WF.DTO.WFAuditLog item)
        {
            throw new NotImplementedException();
        }
    }
}
