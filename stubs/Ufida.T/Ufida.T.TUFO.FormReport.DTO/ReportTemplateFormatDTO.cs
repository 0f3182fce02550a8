// Stand-in for Ufida.T.TUFO.FormReport.DTO.ReportTemplateFormatDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.TUFO.FormReport.DTO
{
    public class ReportTemplateFormatDTO
    {
        public string TemplateID { get; set; }
        public byte[] TemplateData { get; set; }
        public byte[] TemplateBilloneData { get; set; }
        public string UpdateID { get; set; }
    }
}
