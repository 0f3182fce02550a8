// Stand-in for the namespace Ufida.T.SM.VoucherSetting.DTO.Property, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.VoucherSetting.DTO.Property
{
    internal static class NamespaceAnchor
    {
    }
}
