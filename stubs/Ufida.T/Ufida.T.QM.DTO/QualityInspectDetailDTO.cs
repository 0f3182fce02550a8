// Stand-in for Ufida.T.QM.DTO.QualityInspectDetailDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.QM.DTO
{
    public class QualityInspectDetailDTO
    {
        public object ManufactureReportDetailId { get; set; }
    }
}
