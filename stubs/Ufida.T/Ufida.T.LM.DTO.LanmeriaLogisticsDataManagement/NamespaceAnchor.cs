// Stand-in for the namespace Ufida.T.LM.DTO.LanmeriaLogisticsDataManagement, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.LM.DTO.LanmeriaLogisticsDataManagement
{
    internal static class NamespaceAnchor
    {
    }
}
