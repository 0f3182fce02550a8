// Stand-in for Ufida.T.TUFO.FormReport.DTO.ReportBasicDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.TUFO.FormReport.DTO
{
    public class ReportBasicDTO : List<ReportKeyWordsDataDTO>
    {
        public string ReportID { get; set; }
        public string ReportName { get; set; }
        public DateTime CreateDate { get; set; }
        public dynamic Createor { get; set; }
        public string Memo { get; set; }
        public ReportFlagDTO ReportFlag { get; set; }
        public dynamic SubSysId { get; set; }
        public string TemplateId { get; set; }
        public string TypeID { get; set; }
        public DateTime UpdateDate { get; set; }
        public string Updater { get; set; }
        public string UpdateID { get; set; }
        public string ReportCode { get; set; }
    }
}
