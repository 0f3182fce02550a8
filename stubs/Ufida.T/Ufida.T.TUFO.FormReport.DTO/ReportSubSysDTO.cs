// Stand-in for Ufida.T.TUFO.FormReport.DTO.ReportSubSysDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.TUFO.FormReport.DTO
{
    public class ReportSubSysDTO
    {
        public static string MANAGERREPORT { get; set; }
        public static dynamic Special { get; set; }
        public static string General { get; set; }
        public static string TUFO { get; set; }
    }
}
