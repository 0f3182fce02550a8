// Stand-in for Ufida.T.MP.DTO.QualityInspectDetailDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class QualityInspectDetailDTO
    {
        public object ManufactureReportDetailId { get; set; }
    }
}
