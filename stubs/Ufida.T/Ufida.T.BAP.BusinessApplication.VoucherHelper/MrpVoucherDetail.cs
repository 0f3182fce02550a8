// Stand-in for Ufida.T.BAP.BusinessApplication.VoucherHelper.MrpVoucherDetail, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.BusinessApplication.VoucherHelper
{
    public class MrpVoucherDetail
    {
        public System.Collections.IList FindList(string selectedFields, string whereOql)
        {
            throw new NotImplementedException();
        }
    }
}
