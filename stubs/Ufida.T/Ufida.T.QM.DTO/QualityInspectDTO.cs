// Stand-in for Ufida.T.QM.DTO.QualityInspectDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.QM.DTO
{
    public class QualityInspectDTO : Ufida.T.EAP.Domains.DTO
    {
        public List<QualityInspectDetailDTO> QualityInspectDetails { get; set; }
    }
}
