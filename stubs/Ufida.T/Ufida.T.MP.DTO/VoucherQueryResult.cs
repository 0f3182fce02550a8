// Stand-in for Ufida.T.MP.DTO.VoucherQueryResult, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class VoucherQueryResult
    {
        public string DataRecordSql { get; set; }
    }
}
