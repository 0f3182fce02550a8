// Stand-in for the process dispatch service (IProcessDispatch), which no part implements: no process dispatch is kept here
// (the dispatch voucher, ProcessDispatchDTO, holds no lines), so no manufacture report line is drawn from one and a
// report has nothing to update back on them. Nothing run here reaches its other member yet.
using System;

namespace Ufida.T.EAP.Interface
{
    public class ProcessDispatchService : IProcessDispatch
    {
        public void UpdateBack(Ufida.T.MP.DTO.ManufactureReportDTO dto, Ufida.T.MP.DTO.ManufactureReportDTO oldDto, string operationType)
        {
        }

        public Ufida.T.EAP.Data.UFTable FindDetailTable(string p0, string condition)
        {
            throw new NotImplementedException();
        }
    }
}
