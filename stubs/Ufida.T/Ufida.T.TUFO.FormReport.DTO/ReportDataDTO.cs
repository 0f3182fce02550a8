// Stand-in for Ufida.T.TUFO.FormReport.DTO.ReportDataDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.TUFO.FormReport.DTO
{
    public class ReportDataDTO
    {
        public string ReportData { get; set; }
        public string ReportID { get; set; }
        public dynamic TemplateChanged { get; set; }
        public string TemplateId { get; set; }
        public string UpdateID { get; set; }
        public int Cols { get; set; }
        public int Rows { get; set; }
        public int Sheet { get; set; }
        public string SheetName { get; set; }
    }
}
