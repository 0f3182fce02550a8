// Stand-in for Ufida.T.UA.OM.OutSourceOrder.SourceAndTraceRelation.ManufactureOrdeMutiSourceReationDetail, which no part holds: written from its callers.
using System;

namespace Ufida.T.UA.OM.OutSourceOrder.SourceAndTraceRelation
{
    public class ManufactureOrdeMutiSourceReationDetail
    {
        public Ufida.T.EAP.Data.UFTable GetManufactureOrde_MutiSourceReation(string p0, string p1, string p2)
        {
            throw new NotImplementedException();
        }
    }
}
