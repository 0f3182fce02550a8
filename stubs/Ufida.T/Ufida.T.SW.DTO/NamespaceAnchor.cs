// Stand-in for the namespace Ufida.T.SW.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SW.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
