// Stand-in for the namespace Ufida.T.MP.DTO.Filter, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.MP.DTO.Filter
{
    internal static class NamespaceAnchor
    {
    }
}
