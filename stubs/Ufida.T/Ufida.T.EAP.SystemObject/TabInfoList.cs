// Stand-in for the type of VoucherInfo.Tabs, the voucher layout's tabs: its callers count and index it as a list, and
// take it as an array.
namespace Ufida.T.EAP.SystemObject
{
    public class TabInfoList : System.Collections.Generic.List<TabInfo>
    {
        public static implicit operator TabInfo[](TabInfoList tabs)
        {
            return tabs == null ? null : tabs.ToArray();
        }
    }
}
