// Stand-in for the namespace Lanmeria.T.ES.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.T.ES.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
