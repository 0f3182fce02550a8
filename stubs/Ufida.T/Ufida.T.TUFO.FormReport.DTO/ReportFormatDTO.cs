// Stand-in for Ufida.T.TUFO.FormReport.DTO.ReportFormatDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.TUFO.FormReport.DTO
{
    public class ReportFormatDTO : List<ReportKeyWordsDataDTO>
    {
        public string ReportID { get; set; }
        public byte[] FormatData { get; set; }
        public string UpdateID { get; set; }
    }
}
