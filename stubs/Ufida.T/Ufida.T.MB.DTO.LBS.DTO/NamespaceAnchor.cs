// Stand-in for the namespace Ufida.T.MB.DTO.LBS.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.MB.DTO.LBS.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
