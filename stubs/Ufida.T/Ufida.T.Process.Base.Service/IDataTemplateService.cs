// Stand-in for Ufida.T.Process.Base.Service.IDataTemplateService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.Process.Base.Service
{
    public interface IDataTemplateService
    {
        Dictionary<string, object> GetData(string p0, Ufida.T.MP.DTO.ManufactureReportDTO dto);
    }
}
