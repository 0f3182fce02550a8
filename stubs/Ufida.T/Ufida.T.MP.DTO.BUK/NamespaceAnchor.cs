// Stand-in for the namespace Ufida.T.MP.DTO.BUK, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.MP.DTO.BUK
{
    internal static class NamespaceAnchor
    {
    }
}
