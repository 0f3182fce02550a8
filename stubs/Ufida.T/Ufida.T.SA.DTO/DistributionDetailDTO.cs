// Stand-in for Ufida.T.SA.DTO.DistributionDetailDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class DistributionDetailDTO : Ufida.T.EAP.Domains.DTO
    {
        public object IdsourceVoucherType { get; set; }
    }
}
