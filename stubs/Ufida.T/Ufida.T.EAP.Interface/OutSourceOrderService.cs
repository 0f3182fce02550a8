// Stand-in for the outsource order service (IOutSourceOrder), which no part implements: no outsource order is kept here
// (nothing here saves one), so no manufacture report line is drawn from one and a report has nothing to update back on
// them. Nothing run here reaches its other members yet.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Interface
{
    public class OutSourceOrderService : IOutSourceOrder
    {
        public void UpdateBack(Ufida.T.MP.DTO.ManufactureReportDTO dto, Ufida.T.MP.DTO.ManufactureReportDTO oldDto, string operationType)
        {
        }

        public System.Collections.IList FindDetailList(string empty, string p1)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.MP.DTO.OutSourceOrderDTO ConvertByMRPSuggestion(List<Ufida.T.MP.DTO.MRPSuggestionDTO> p0)
        {
            throw new NotImplementedException();
        }

        public void Create(Ufida.T.MP.DTO.OutSourceOrderDTO outSourceOrderDTO)
        {
            throw new NotImplementedException();
        }

        public void FindById(object iD)
        {
            throw new NotImplementedException();
        }
    }
}
