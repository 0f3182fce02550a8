// Stand-in for Ufida.T.EAP.QueryExt.DTO.MultiCompanyClassDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.QueryExt.DTO
{
    public class MultiCompanyClassDTO
    {
        public dynamic ID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
