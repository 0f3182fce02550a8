// Stand-in for Ufida.T.MP.DTO.ForcastWarningQuery, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class ForcastWarningQuery
    {
        public bool OnlyGetRecordCount { get; set; }
        public bool IsMessagePattern { get; set; }
        public dynamic SearchPlanInfoForMessage { get; set; }
        public string WarningName { get; set; }
        public string OrderByFields { get; set; }
        public dynamic RecordEntity { get; set; }
    }
}
