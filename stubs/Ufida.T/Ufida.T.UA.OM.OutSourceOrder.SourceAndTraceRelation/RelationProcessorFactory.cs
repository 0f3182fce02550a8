// Stand-in for Ufida.T.UA.OM.OutSourceOrder.SourceAndTraceRelation.RelationProcessorFactory, which no part holds: written from its callers.
using System;

namespace Ufida.T.UA.OM.OutSourceOrder.SourceAndTraceRelation
{
    public class RelationProcessorFactory
    {
        public static dynamic GetInstance()
        {
            throw new NotImplementedException();
        }
    }
}
