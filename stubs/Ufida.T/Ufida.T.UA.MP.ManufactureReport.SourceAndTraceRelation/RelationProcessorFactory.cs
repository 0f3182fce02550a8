// Stand-in for Ufida.T.UA.MP.ManufactureReport.SourceAndTraceRelation.RelationProcessorFactory, which no part holds:
// the reports whose source-and-trace relations are recorded, kept in memory (a new report has no ID yet when its
// relations are added).
using System.Collections.Generic;

namespace Ufida.T.UA.MP.ManufactureReport.SourceAndTraceRelation
{
    public class RelationProcessorFactory
    {
        private static readonly RelationProcessorFactory instance = new RelationProcessorFactory();
        private readonly HashSet<Ufida.T.EAP.Domains.DTO> related = new HashSet<Ufida.T.EAP.Domains.DTO>();

        public static RelationProcessorFactory GetInstance()
        {
            return instance;
        }

        public void AddSourceAndTraceRelation(Ufida.T.EAP.Domains.DTO dto)
        {
            lock (related) related.Add(dto);
        }

        public void RemoveSourceAndTraceRelation(Ufida.T.EAP.Domains.DTO dto)
        {
            lock (related) related.Remove(dto);
        }
    }
}
