// Stand-in for Ufida.T.EAP.Interface.IProcessDispatch, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Interface
{
    public interface IProcessDispatch
    {
        Ufida.T.EAP.Data.UFTable FindDetailTable(string p0, string condition);

        void UpdateBack(Ufida.T.MP.DTO.ManufactureReportDTO dto, Ufida.T.MP.DTO.ManufactureReportDTO oldDto, string operationType);
    }
}
