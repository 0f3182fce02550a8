// Stand-in for Ufida.T.MP.DTO.ToBeAuditResult, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class ToBeAuditResult
    {
        public string DataRecordSql { get; set; }
    }
}
