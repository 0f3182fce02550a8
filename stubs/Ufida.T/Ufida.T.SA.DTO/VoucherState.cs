// Stand-in for Ufida.T.SA.DTO.VoucherState, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class VoucherState
    {
        public static dynamic Effective { get; set; }
        public static dynamic Unaudit { get; set; }
        public static dynamic Closed { get; set; }
    }
}
