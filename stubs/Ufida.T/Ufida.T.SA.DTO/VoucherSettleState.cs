// Stand-in for Ufida.T.SA.DTO.VoucherSettleState, which no part holds: a sales voucher's settlement (write-off) states
// that the files name, as items of the enumeration VoucherSettleState (by the codes that the given SQL names).

namespace Ufida.T.SA.DTO
{
    public class VoucherSettleState
    {
        public static Ufida.T.EAP.Domains.EnumItem NoSettle { get; set; } = Ufida.T.SCM.Base.SCMEnum.Item("VoucherSettleState", "NoSettle", "NoSettle");
    }
}
