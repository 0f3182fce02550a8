// Stand-in for Ufida.T.MP.Interface.IQualityProductArrival, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.Interface
{
    public interface IQualityProductArrival
    {
        Dictionary<string, int> AutoGenCreate(Ufida.T.MP.DTO.ManufactureReportDTO dto);

        Dictionary<string, int> AutoGenUpdate(Ufida.T.MP.DTO.ManufactureReportDTO oldDto, Ufida.T.MP.DTO.ManufactureReportDTO dto);
    }
}
