// Stand-in for Ufida.T.SA.DTO.SADTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SADTO : Ufida.T.EAP.Domains.DTO
    {
        public dynamic Customer { get; set; }
        public object Idcustomer { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public dynamic Code { get; set; }
        public dynamic MarketingOrgan { get; set; }
        public static dynamic ISNEEDAUDIT { get; set; }
        public static dynamic HASAUDIT { get; set; }

        public object GetFieldValue(string p0)
        {
            throw new NotImplementedException();
        }

        public void SetDynamicFieldValue(string p0, bool p1)
        {
            throw new NotImplementedException();
        }

        public object GetDynamicFieldValue(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
