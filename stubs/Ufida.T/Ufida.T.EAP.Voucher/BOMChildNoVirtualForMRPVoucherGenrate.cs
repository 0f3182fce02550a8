// Stand-in for Ufida.T.EAP.Voucher.BOMChildNoVirtualForMRPVoucherGenrate, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Voucher
{
    public class BOMChildNoVirtualForMRPVoucherGenrate
    {
        public void Execute(Ufida.T.Process.Base.Request request)
        {
            throw new NotImplementedException();
        }
    }
}
