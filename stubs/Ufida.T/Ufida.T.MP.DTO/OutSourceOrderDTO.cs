// Stand-in for Ufida.T.MP.DTO.OutSourceOrderDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class OutSourceOrderDTO : Ufida.T.EAP.Domains.DTO
    {
        public IList<Ufida.T.OM.DTO.OutSourceOrderDetailDTO> OutSourceOrderDetails { get; set; }
        public dynamic Code { get; set; }
        public dynamic ID { get; set; }
        public string Memo { get; set; }

        public void RemoveDynamicFieldValue(string p0)
        {
            throw new NotImplementedException();
        }

        public void SetDynamicFieldValue(string p0, object p1)
        {
            throw new NotImplementedException();
        }

        public void SetFieldValue(string p0, object p1)
        {
            throw new NotImplementedException();
        }
    }
}
