// Stand-in for Ufida.T.SA.DTO.SaleReciveType, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleReciveType
    {
        public static dynamic Installment { get; set; }
        public static dynamic Others { get; set; }
        public static dynamic Monthly { get; set; }
        public static dynamic Term { get; set; }
    }
}
