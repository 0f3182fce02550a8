// Stand-in for the namespace Ufida.T.MP.DTO.mpquerydto, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.MP.DTO.mpquerydto
{
    internal static class NamespaceAnchor
    {
    }
}
