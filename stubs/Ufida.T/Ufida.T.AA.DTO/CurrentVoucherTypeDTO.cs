// Stand-in for Ufida.T.AA.DTO.CurrentVoucherTypeDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class CurrentVoucherTypeDTO
    {
        public static bool IsNeedAudit { get; set; }
    }
}
