// Stand-in for Ufida.T.UA.MP.ManufactureReport.SourceAndTraceRelation.RelationProcessorFactory, which no part holds:
// the report's source-and-trace relations, kept in memory by the report's ID.
using System.Collections.Generic;

namespace Ufida.T.UA.MP.ManufactureReport.SourceAndTraceRelation
{
    public class RelationProcessorFactory
    {
        private static readonly RelationProcessorFactory instance = new RelationProcessorFactory();
        private readonly HashSet<int> related = new HashSet<int>();

        public static RelationProcessorFactory GetInstance()
        {
            return instance;
        }

        public void AddSourceAndTraceRelation(Ufida.T.EAP.Domains.DTO dto)
        {
            lock (related) related.Add(dto.ID);
        }

        public void RemoveSourceAndTraceRelation(Ufida.T.EAP.Domains.DTO dto)
        {
            lock (related) related.Remove(dto.ID);
        }
    }
}
