// Stand-in for Ufida.T.UA.OM.OutSourceOrder.SourceAndTraceRelation.MIPSourceRelationBP, which no part holds: written from its callers.
using System;

namespace Ufida.T.UA.OM.OutSourceOrder.SourceAndTraceRelation
{
    public class MIPSourceRelationBP
    {
        public void InsertTempDataForGenerateOrder(object manufactureOrderDTO, bool p1, string p2)
        {
            throw new NotImplementedException();
        }
    }
}
