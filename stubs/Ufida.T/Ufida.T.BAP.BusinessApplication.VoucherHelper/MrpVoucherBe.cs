// Stand-in for Ufida.T.BAP.BusinessApplication.VoucherHelper.MrpVoucherBe, which no part holds: written from its callers.

namespace Ufida.T.BAP.BusinessApplication.VoucherHelper
{
    public class MrpVoucherBe
    {
    }
}
