// Stand-in for the namespace Ufida.T.SA.DTO.MiniAppCommon.MiniAppFindByIdData, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.DTO.MiniAppCommon.MiniAppFindByIdData
{
    internal static class NamespaceAnchor
    {
    }
}
