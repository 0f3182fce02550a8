// Stand-in for Ufida.T.SW.Interface.IProcessTransfer, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SW.Interface
{
    public interface IProcessTransfer
    {
        Dictionary<string, int> AutoCreate(Ufida.T.MP.DTO.ManufactureReportDTO dto);

        Dictionary<string, int> AutoUpdate(Ufida.T.MP.DTO.ManufactureReportDTO dto, Ufida.T.MP.DTO.ManufactureReportDTO oldDto);
    }
}
