// Stand-in for Ufida.T.SCM.Base.SCMVoucher, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SCM.Base
{
    public class SCMVoucher
    {
        public static bool IsRedVoucher_New(object idbusinessType)
        {
            throw new NotImplementedException();
        }

        public static bool IsRedVoucher(string idbusinessType)
        {
            throw new NotImplementedException();
        }

        public static void SetDetailCode(IList<Ufida.T.SA.DTO.SaleOrderDetailDTO> saleOrderDetails)
        {
            throw new NotImplementedException();
        }
    }
}
