// Stand-in for Ufida.T.MP.DTO.VoucherTypeConst, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class VoucherTypeConst
    {
        public static string VchCode_ManufactureReport { get; set; }
        public static dynamic VchCode_OutSourceOrder { get; set; }
        public static dynamic VchCode_ManufactureOrder { get; set; }
        public static dynamic VchCode_ProcessDispatch { get; set; }
    }
}
