// Stand-in for Ufida.T.SA.DTO.B2BGetRetrunOrderExecuteQuantity, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class B2BGetRetrunOrderExecuteQuantity
    {
        /// <summary>Hands the executed quantities of the voucher's B2B mall orders to the mall: the mall's orders are not here, so there are none.</summary>
        public void UpdateStockQuantity()
        {
        }
    }
}
