// Stand-in for Ufida.T.MP.DTO.VoucherTypeConst, which no part holds: the voucher type codes that the files use elsewhere as literals
// (MR10 manufacture report, MP05 manufacture order, OM05 outsourcing order); no file names the process dispatch's code.
using System;

namespace Ufida.T.MP.DTO
{
    public class VoucherTypeConst
    {
        public static string VchCode_ManufactureReport { get; set; } = "MR10";
        public static dynamic VchCode_OutSourceOrder { get; set; } = "OM05";
        public static dynamic VchCode_ManufactureOrder { get; set; } = "MP05";
        public static dynamic VchCode_ProcessDispatch { get; set; }
    }
}
