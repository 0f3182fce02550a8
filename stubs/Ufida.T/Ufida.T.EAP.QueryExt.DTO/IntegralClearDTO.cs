// Stand-in for Ufida.T.EAP.QueryExt.DTO.IntegralClearDTO, which no part holds: written from its callers. A clearing of
// members' integral points: the points gained up to ClearDate are cleared, on OprateDate.
using System;

namespace Ufida.T.EAP.QueryExt.DTO
{
    public class IntegralClearDTO : Ufida.T.EAP.Domains.DTO
    {
        public DateTime OprateDate { get; set; }
        public DateTime ClearDate { get; set; }
    }
}
