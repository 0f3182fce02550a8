// Stand-in for Ufida.T.SA.DTO.VoucherState, which no part holds: the states of a sales voucher, each the item of the
// enumeration VoucherState of its code (written from its callers).
using System;
using Ufida.T.SCM.Base;

namespace Ufida.T.SA.DTO
{
    public class VoucherState
    {
        public static dynamic Unaudit { get; set; } = SCMEnum.GetEnumValue("VoucherState", "00");
        public static dynamic Effective { get; set; } = SCMEnum.GetEnumValue("VoucherState", "01");
        public static dynamic Closed { get; set; } = SCMEnum.GetEnumValue("VoucherState", "02");
    }
}
