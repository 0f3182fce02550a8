// Stand-in for the namespace Ufida.T.SM.DTO.VoucherSetting, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.DTO.VoucherSetting
{
    internal static class NamespaceAnchor
    {
    }
}
