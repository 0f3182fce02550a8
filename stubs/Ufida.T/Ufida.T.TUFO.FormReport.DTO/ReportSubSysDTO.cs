// Stand-in for Ufida.T.TUFO.FormReport.DTO.ReportSubSysDTO, which no part holds: the form reports' subsystems, by their ids.
using System;

namespace Ufida.T.TUFO.FormReport.DTO
{
    public class ReportSubSysDTO
    {
        public static string MANAGERREPORT { get; set; } = "MANAGERREPORT";
        public static dynamic Special { get; set; }
        public static string General { get; set; } = "General";
        public static string TUFO { get; set; } = "TUFO";
    }
}
