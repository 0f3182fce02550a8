// Stand-in for Ufida.T.SA.DTO.SaleReciveType, which no part holds: the sales receive types that the files name, as items
// of the enumeration SaleReciveType (instalments' code "04", as SaleOrderBP compares it).
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleReciveType
    {
        public static dynamic Installment { get; set; } = Ufida.T.SCM.Base.SCMEnum.Item("SaleReciveType", "04", "Installment");
        public static dynamic Others { get; set; } = Ufida.T.SCM.Base.SCMEnum.Item("SaleReciveType", "00", "Others");
        public static dynamic Monthly { get; set; } = Ufida.T.SCM.Base.SCMEnum.Item("SaleReciveType", "01", "Monthly");
        public static dynamic Term { get; set; } = Ufida.T.SCM.Base.SCMEnum.Item("SaleReciveType", "02", "Term");
    }
}
