// Stand-in for the namespace Ufida.T.CS.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.CS.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
