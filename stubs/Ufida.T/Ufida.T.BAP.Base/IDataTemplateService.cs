// Stand-in for Ufida.T.BAP.Base.IDataTemplateService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

using Ufida.T.Process.Base.Service;

namespace Ufida.T.BAP.Base
{
    public interface IDataTemplateService
    {
        Dictionary<string, object> GetData(string p0, Ufida.T.MP.DTO.ManufactureReportDTO dto);

        Dictionary<string, object> GetData(string p0, object dto);
    }
}
