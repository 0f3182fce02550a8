// Stand-in for the namespace Ufida.T.EAP.DTO.PagedDTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.DTO.PagedDTO
{
    internal static class NamespaceAnchor
    {
    }
}
