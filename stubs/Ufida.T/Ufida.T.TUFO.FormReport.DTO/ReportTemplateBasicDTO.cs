// Stand-in for Ufida.T.TUFO.FormReport.DTO.ReportTemplateBasicDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.TUFO.FormReport.DTO
{
    public class ReportTemplateBasicDTO
    {
        public string CopyFrom { get; set; }
        public dynamic CreateTime { get; set; }
        public dynamic Creator { get; set; }
        public int InSubSys { get; set; }
        public dynamic TemplateFlag { get; set; }
        public string TemplateID { get; set; }
        public string Name { get; set; }
        public string TypeID { get; set; }
        public DateTime UpdateDate { get; set; }
        public string Updater { get; set; }
        public string UpdateID { get; set; }
        public string SubSysId { get; set; }
        public string Memo { get; set; }
        public string Code { get; set; }
        public string MenuCode { get; set; }
    }
}
