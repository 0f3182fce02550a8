// Stand-in for Ufida.T.MP.DTO.PraVoucherBP, which no part holds: written from its callers. The PRA vouchers' BP, as
// 005's MrpVoucherBp is MRP's: its finds and saves are the voucher base's.
namespace Ufida.T.MP.DTO
{
    public class PraVoucherBP : Ufida.T.BAP.BusinessApplication.BusinessVoucher.BusinessVoucherBpBase<PraVoucherBP, PraVoucherDTO>
    {
        public SourceTypeEnum sourceType { get; set; }
    }
}
