// Stand-in for Ufida.T.PRT.Interface.ForcastWarningQuery, which no part holds: written from its callers.
using System;

namespace Ufida.T.PRT.Interface
{
    public class ForcastWarningQuery
    {
        public string SelectFields { get; set; }
        public bool OnlyGetRecordCount { get; set; }
        public string WarningName { get; set; }
        public string OrderByFields { get; set; }
        public bool IsMessagePattern { get; set; }
        public dynamic SearchPlanInfoForMessage { get; set; }
        public dynamic RecordEntity { get; set; }
    }
}
