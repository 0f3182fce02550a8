// Stand-in for Ufida.T.EAP.QueryExt.DTO.Report_ClientExtendDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.QueryExt.DTO
{
    public class Report_ClientExtendDTO
    {
        /// <summary>Which view of a report a client extension script is for.</summary>
        public enum ReportExtendType
        {
            ReportView,
            ReportModifyView
        }
    }
}
