// Stand-in for Ufida.T.TUFO.FormReport.DTO.ReportTemplateModelDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.TUFO.FormReport.DTO
{
    public class ReportTemplateModelDTO
    {
        public string TemplateID { get; set; }
        public int Rows { get; set; }
        public int Cols { get; set; }
        public int Sheet { get; set; }
        public string TemplateStyle { get; set; }
        public string UpdateID { get; set; }
        public string SheetName { get; set; }
    }
}
