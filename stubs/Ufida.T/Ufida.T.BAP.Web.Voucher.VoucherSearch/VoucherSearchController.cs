// Stand-in for Ufida.T.BAP.Web.Voucher.VoucherSearch.VoucherSearchController, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.Voucher.VoucherSearch
{
    public class VoucherSearchController : Ufida.T.EAP.DataStruct.Context.DocPrintSearchController
    {
        public dynamic searchButton_Click(object p0, EventArgs empty)
        {
            throw new NotImplementedException();
        }
    }
}
