// Stand-in for Ufida.T.SA.DTO.SASqlHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SASqlHelper
    {
        public static bool IsInvoiceAccount()
        {
            throw new NotImplementedException();
        }

        public static dynamic IsSAWorkFlow()
        {
            throw new NotImplementedException();
        }
    }
}
