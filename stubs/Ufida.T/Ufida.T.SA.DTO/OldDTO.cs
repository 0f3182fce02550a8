// Stand-in for Ufida.T.SA.DTO.OldDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class OldDTO
    {
        public static dynamic IdsettleCustomer { get; set; }
        public static List<dynamic> SaleOrderDetails { get; set; }
        public static int? EarnestMoney { get; set; }
        public static dynamic Idcustomer { get; set; }
        public static dynamic Idclerk { get; set; }
        public static dynamic IdSettleCustomer { get; set; }
    }
}
