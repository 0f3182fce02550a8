// Stand-in for Ufida.T.QM.DTO.QualityInspectDetailDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.QM.DTO
{
    public class QualityInspectDetailDTO
    {
        public object ManufactureReportDetailId { get; set; }

        public object ID { get; set; }

        /// <summary>The inspection the line belongs to.</summary>
        public object IdQualityInspectDTO { get; set; }

        /// <summary>How many inspections of the line's item the line records (the detail page's inspection columns).</summary>
        public int? InspectDetailCount { get; set; }
    }
}
