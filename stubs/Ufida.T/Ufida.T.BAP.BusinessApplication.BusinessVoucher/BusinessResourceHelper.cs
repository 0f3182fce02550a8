// Stand-in for Ufida.T.BAP.BusinessApplication.BusinessVoucher.BusinessResourceHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.BusinessApplication.BusinessVoucher
{
    public class BusinessResourceHelper
    {
        public static string GetResourceValue(object p0)
        {
            throw new NotImplementedException();
        }
    }
}
