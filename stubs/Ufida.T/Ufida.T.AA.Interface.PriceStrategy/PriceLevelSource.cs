// Stand-in for Ufida.T.AA.Interface.PriceStrategy.PriceLevelSource, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface.PriceStrategy
{
    public class PriceLevelSource
    {
        public static dynamic SaleSingleUnit { get; set; }
        public static dynamic MeasinventFactory { get; set; }
        public static dynamic MeasInventoryAndCustomerGrade { get; set; }
        public static dynamic MeasInventoryAndCustomer { get; set; }
        public static dynamic MeasInventoryAndCustomerClass { get; set; }
        public static dynamic MeasInventoryCodeAndCustomerGrade { get; set; }
        public static dynamic MeasInvClsAndCustomerGrade { get; set; }
    }
}
