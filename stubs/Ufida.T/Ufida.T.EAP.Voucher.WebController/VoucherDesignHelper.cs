// Stand-in for Ufida.T.EAP.Voucher.WebController.VoucherDesignHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Voucher.WebController
{
    public class VoucherDesignHelper
    {
        public static void AutoLayer(Ufida.T.EAP.SystemObject.VoucherInfo voucherInfo)
        {
            throw new NotImplementedException();
        }
    }
}
