// Stand-in for Ufida.T.EAP.Aop.MBColumnSetSolutionDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Aop
{
    public class MBColumnSetSolutionDTO
    {
        public List<MBColumnSetDTO> MBColumnSetDTOs { get; set; }
        public dynamic ColGroups { get; set; }
    }
}
