// Stand-in for Ufida.T.EAP.Interface.IManufactureOrder, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Interface
{
    public interface IManufactureOrder
    {
        dynamic FindDetailById(object detailId);

        void UpdateBack(Ufida.T.MP.DTO.ManufactureReportDTO dto, Ufida.T.MP.DTO.ManufactureReportDTO oldDto, string operationType);

        Ufida.T.EAP.Data.UFTable FindProcessorDetailTable(string p0, string p1);

        List<dynamic> FindDetailList(string p0, string p1);
    }
}
