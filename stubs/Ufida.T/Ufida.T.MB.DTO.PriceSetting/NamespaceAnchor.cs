// Stand-in for the namespace Ufida.T.MB.DTO.PriceSetting, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.MB.DTO.PriceSetting
{
    internal static class NamespaceAnchor
    {
    }
}
