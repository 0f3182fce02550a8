// Stand-in for Ufida.T.MP.DTO.PendingBizQuery, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class PendingBizQuery
    {
        public string PendingBizName { get; set; }
        public bool OnlyGetRecordCount { get; set; }
        public string OrderByFields { get; set; }
        public string SelectFields { get; set; }
        public dynamic RecordEntity { get; set; }
    }
}
