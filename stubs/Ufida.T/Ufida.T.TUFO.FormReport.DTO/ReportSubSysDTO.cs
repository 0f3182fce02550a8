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
        public static string FormReport { get; set; } = "FormReport";

        private string id;

        /// <summary>The subsystem of the id (the form report guide holds one as a ReportSubSysDTO).</summary>
        public static implicit operator ReportSubSysDTO(string id)
        {
            return id == null ? null : new ReportSubSysDTO { id = id };
        }

        public override string ToString()
        {
            return id;
        }
    }
}
