// Stand-in for Ufida.T.SCM.Base.BaseAuditEntity, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public class BaseAuditEntity
    {
        public dynamic Action { get; set; }
        public dynamic Opinion { get; set; }
        public dynamic SelNextNodeID { get; set; }
    }
}
