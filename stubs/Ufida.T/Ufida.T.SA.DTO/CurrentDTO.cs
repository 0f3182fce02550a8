// Stand-in for Ufida.T.SA.DTO.CurrentDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class CurrentDTO
    {
        public static dynamic IdsettleCustomer { get; set; }
        public static List<dynamic> SaleOrderDetails { get; set; }
        public static int? OrigEarnestMoney { get; set; }
        public static dynamic Idcustomer { get; set; }
        public static dynamic Idclerk { get; set; }
        public static dynamic Currency { get; set; }
        public static dynamic ExchangeRate { get; set; }
        public static dynamic IdSettleCustomer { get; set; }

        public static dynamic GetFieldValue(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
