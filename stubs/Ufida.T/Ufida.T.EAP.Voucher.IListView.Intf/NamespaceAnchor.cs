// Stand-in for the namespace Ufida.T.EAP.Voucher.IListView.Intf, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Voucher.IListView.Intf
{
    internal static class NamespaceAnchor
    {
    }
}
