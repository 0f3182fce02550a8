// Stand-in for Ufida.T.SA.DTO.SCMCheckVchUserDefItem, which no part holds: the check of a voucher's user-defined items
// against its layout.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SCMCheckVchUserDefItem
    {
        /// <summary>No user-defined items of vouchers are set up here (the user-defined item service keeps the archives'),
        /// so none refuses a voucher.</summary>
        public IEnumerable<System.Exception> CheckVchUserDefItem(object currentDTO, Ufida.T.EAP.SystemObject.VoucherInfo voucherInfo)
        {
            return new Exception[0];
        }
    }
}
