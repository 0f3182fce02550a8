// Stand-in for Ufida.T.SA.DTO.ModifyParam, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class ModifyParam
    {
        public string VoucherID { get; set; }
        public string Status { get; set; }
    }
}
