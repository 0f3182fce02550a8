// Stand-in for Ufida.T.MP.DTO.AccountInforHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class AccountInforHelper
    {
        public static dynamic GetCurrentVoucherPeriodDTO(DateTime voucherDate)
        {
            throw new NotImplementedException();
        }
    }
}
