// Stand-in for Ufida.T.SCM.Base.SCMVoucher, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SCM.Base
{
    public class SCMVoucher
    {
        /// <summary>Whether the business type makes red (returning) vouchers: the account's business types and their directions are not here, so none does.</summary>
        public static bool IsRedVoucher_New(object idbusinessType)
        {
            return false;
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
