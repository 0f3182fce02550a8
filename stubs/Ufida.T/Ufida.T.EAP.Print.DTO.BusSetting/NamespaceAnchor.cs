// Stand-in for the namespace Ufida.T.EAP.Print.DTO.BusSetting, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Print.DTO.BusSetting
{
    internal static class NamespaceAnchor
    {
    }
}
