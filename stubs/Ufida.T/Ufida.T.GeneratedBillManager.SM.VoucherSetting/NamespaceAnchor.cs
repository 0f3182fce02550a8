// Stand-in for the namespace Ufida.T.GeneratedBillManager.SM.VoucherSetting, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.GeneratedBillManager.SM.VoucherSetting
{
    internal static class NamespaceAnchor
    {
    }
}
