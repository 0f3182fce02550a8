// Stand-in for Ufida.T.MP.DTO.PendingBizResult, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class PendingBizResult
    {
        public bool HasRecord { get; set; }
        public int RecordCount { get; set; }
        public Ufida.T.EAP.Data.UFTable RecordData { get; set; }
        public Ufida.T.BAP.Base.DataRecordEntity RecordEntity { get; set; }
    }
}
