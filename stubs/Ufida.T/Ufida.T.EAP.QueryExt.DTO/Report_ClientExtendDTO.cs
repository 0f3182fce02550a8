// Stand-in for Ufida.T.EAP.QueryExt.DTO.Report_ClientExtendDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.QueryExt.DTO
{
    public class Report_ClientExtendDTO
    {
        public static dynamic ReportExtendType { get; set; }
    }
}
