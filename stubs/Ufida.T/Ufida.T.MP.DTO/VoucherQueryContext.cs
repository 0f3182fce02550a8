// Stand-in for Ufida.T.MP.DTO.VoucherQueryContext, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class VoucherQueryContext
    {
        public string VoucherTypeCode { get; set; }
        public dynamic SearchEntity { get; set; }
    }
}
