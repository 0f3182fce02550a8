// Stand-in for Ufida.T.SA.DTO.CashBackWay, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class CashBackWay
    {
        public static dynamic CashBack { get; set; }
        public static dynamic DoubledCashBack { get; set; }
        public static dynamic Discount { get; set; }
    }
}
