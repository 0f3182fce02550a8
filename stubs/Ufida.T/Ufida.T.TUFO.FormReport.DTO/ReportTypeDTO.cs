// Stand-in for Ufida.T.TUFO.FormReport.DTO.ReportTypeDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.TUFO.FormReport.DTO
{
    public class ReportTypeDTO
    {
        public string ParentID { get; set; }
        public string TypeID { get; set; }
        public string TypeName { get; set; }
        public string SubSysId { get; set; }
    }
}
