// Stand-in for Ufida.T.EAP.Aop.WageItemNumber, which no part holds: a salary item's new display order, as the order page's
// grid holds it (its columns ItemCode and ItemNumber).

namespace Ufida.T.EAP.Aop
{
    public class WageItemNumber
    {
        public string ItemCode { get; set; }
        public int ItemNumber { get; set; }
    }
}
