// Stand-in for Ufida.T.EAP.Interface.IOutSourceOrder, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Interface
{
    public interface IOutSourceOrder
    {
        System.Collections.IList FindDetailList(string empty, string p1);

        void UpdateBack(Ufida.T.MP.DTO.ManufactureReportDTO dto, Ufida.T.MP.DTO.ManufactureReportDTO oldDto, string operationType);

        Ufida.T.MP.DTO.OutSourceOrderDTO ConvertByMRPSuggestion(List<Ufida.T.MP.DTO.MRPSuggestionDTO> p0);

        void Create(Ufida.T.MP.DTO.OutSourceOrderDTO outSourceOrderDTO);

        void FindById(object iD);
    }
}
