// Stand-in for Ufida.T.EAP.QueryExt.DTO.IntegralClearDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.QueryExt.DTO
{
    public class IntegralClearDTO
    {
        public DateTime OprateDate { get; set; }
        public DateTime ClearDate { get; set; }
    }
}
