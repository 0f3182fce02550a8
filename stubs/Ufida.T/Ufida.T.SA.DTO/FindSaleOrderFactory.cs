// Stand-in for Ufida.T.SA.DTO.FindSaleOrderFactory, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class FindSaleOrderFactory
    {
        /// <summary>The condition of the sale orders that a voucher of the type (code or voucher type) may be made from.</summary>
        public static dynamic GetFindForSelectionInstance(object code, object destBusiType)
        {
            return new FindSaleOrderForSelection();
        }
    }
}
