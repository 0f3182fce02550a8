// Stand-in for Ufida.T.SA.DTO.SADTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SADTO : Ufida.T.SCM.DTO.SCMVoucherBaseDTO
    {
        public dynamic Customer { get; set; }
        public object Idcustomer { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public dynamic MarketingOrgan { get; set; }
        public static string ISNEEDAUDIT { get; set; } = Ufida.T.SCM.Base.SCMEnum.IsNeedAudit;
        public static dynamic HASAUDIT { get; set; }

        public void SetDynamicFieldValue(string p0, bool p1)
        {
            base.SetDynamicFieldValue(p0, (object)p1);
        }
    }
}
