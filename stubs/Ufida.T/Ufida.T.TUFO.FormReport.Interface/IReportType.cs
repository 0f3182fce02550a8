// Stand-in for Ufida.T.TUFO.FormReport.Interface.IReportType, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.TUFO.FormReport.Interface
{
    public interface IReportType
    {
        List<Ufida.T.TUFO.FormReport.DTO.ReportTypeDTO> GetAllReportType();

        Ufida.T.TUFO.FormReport.DTO.ReportTypeDTO GetReportTypeByID(string typeID);
    }
}
