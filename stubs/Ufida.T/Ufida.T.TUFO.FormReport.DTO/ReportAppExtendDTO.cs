// Stand-in for Ufida.T.TUFO.FormReport.DTO.ReportAppExtendDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.TUFO.FormReport.DTO
{
    public class ReportAppExtendDTO
    {
        public static dynamic GL { get; set; }
    }
}
