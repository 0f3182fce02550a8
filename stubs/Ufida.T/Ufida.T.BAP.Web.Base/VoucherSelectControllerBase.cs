// Stand-in for Ufida.T.BAP.Web.Base.VoucherSelectControllerBase, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.Base
{
    public class VoucherSelectControllerBase : Ufida.T.EAP.DataStruct.Context.DocPrintSearchController
    {
        public void searchButton_Click()
        {
            throw new NotImplementedException();
        }
    }
}
