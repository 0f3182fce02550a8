// Stand-in for the namespace Ufida.T.MP.DTO.Distribute, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.MP.DTO.Distribute
{
    internal static class NamespaceAnchor
    {
    }
}
