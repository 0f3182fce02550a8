// Stand-in for Ufida.T.SA.DTO.ReturnExternalRecord, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class ReturnExternalRecord
    {
        public dynamic RetailId { get; set; }
        public decimal? CreditUsageAmount { get; set; }
    }
}
