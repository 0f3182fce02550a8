// Stand-in for Ufida.T.SCM.Base.WFParameter, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public class WFParameter
    {
        public Ufida.T.EAP.WF.DTO.WFAuditAction Action { get; set; }
        public string BizCode { get; set; }
        public int ClientFlag { get; set; }
        public Ufida.T.EAP.Domains.DTO Entity { get; set; }
        public bool AutoLock { get; set; }
        public string SelNextNodeID { get; set; }
        public dynamic Opinion { get; set; }
    }
}
