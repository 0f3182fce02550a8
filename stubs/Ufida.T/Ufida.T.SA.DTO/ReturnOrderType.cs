// Stand-in for Ufida.T.SA.DTO.ReturnOrderType, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class ReturnOrderType
    {
        public static dynamic MoneyOnly { get; set; }
        public static dynamic MoneyInventory { get; set; }
    }
}
