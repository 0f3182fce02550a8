// Stand-in for Ufida.T.BAP.BusinessApplication.VoucherCancel.VoucherSubmitManage<T>, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.BusinessApplication.VoucherCancel
{
    public class VoucherSubmitManage<T>
    {
        public VoucherSubmitManage()
        {
        }

        public VoucherSubmitManage(string p0, object saleDelivery)
        {
            throw new NotImplementedException();
        }

        public VoucherSubmitManage(string p0, object saleDelivery, string p2)
        {
            throw new NotImplementedException();
        }

        public void Submit()
        {
            throw new NotImplementedException();
        }
    }
}
