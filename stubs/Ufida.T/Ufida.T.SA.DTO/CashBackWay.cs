// Stand-in for Ufida.T.SA.DTO.CashBackWay, which no part holds: how a promotion gives back (the items of the enumeration
// CashBackWay, Appserver/config/Enum/PR.xml): an amount off the lines (cash back, doubled cash back) or a discount rate.
using Ufida.T.SCM.Base;

namespace Ufida.T.SA.DTO
{
    public class CashBackWay
    {
        public static dynamic CashBack { get; set; } = SCMEnum.Item("CashBackWay", "00", "CashBack");
        public static dynamic DoubledCashBack { get; set; } = SCMEnum.Item("CashBackWay", "01", "DoubledCashBack");
        public static dynamic Discount { get; set; } = SCMEnum.Item("CashBackWay", "02", "Discount");
    }
}
