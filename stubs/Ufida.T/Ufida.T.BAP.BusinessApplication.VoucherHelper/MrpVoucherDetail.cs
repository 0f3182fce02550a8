// Stand-in for Ufida.T.BAP.BusinessApplication.VoucherHelper.MrpVoucherDetail, which no part holds: written from its
// callers. The lines of the kept MRP vouchers (MP_MRP_b).
namespace Ufida.T.BAP.BusinessApplication.VoucherHelper
{
    public class MrpVoucherDetail
    {
        public System.Collections.IList FindList(string selectedFields, string whereOql)
        {
            return new BusinessVoucher.BusinessVoucherTemplate<Ufida.T.MP.DTO.MRPDTO>().FindDetailList(selectedFields, whereOql);
        }
    }
}
