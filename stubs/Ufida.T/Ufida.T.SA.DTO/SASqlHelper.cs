// Stand-in for Ufida.T.SA.DTO.SASqlHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SASqlHelper
    {
        /// <summary>Whether receivables are booked by the sale invoice (SCMOption.IsAccountBySaleInvoice).</summary>
        public static bool IsInvoiceAccount()
        {
            return Ufida.T.SCM.Base.SCMOption.IsAccountBySaleInvoice();
        }

        public static dynamic IsSAWorkFlow()
        {
            throw new NotImplementedException();
        }
    }
}
