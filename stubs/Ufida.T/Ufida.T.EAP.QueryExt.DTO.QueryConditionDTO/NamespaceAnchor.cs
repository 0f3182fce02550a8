// Stand-in for the namespace Ufida.T.EAP.QueryExt.DTO.QueryConditionDTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.QueryExt.DTO.QueryConditionDTO
{
    internal static class NamespaceAnchor
    {
    }
}
