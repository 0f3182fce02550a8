// Stand-in for Ufida.T.MP.DTO.ToBeAuditQuery, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class ToBeAuditQuery
    {
        public string ToBeAuditName { get; set; }
    }
}
