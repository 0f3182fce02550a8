// Stand-in for the namespace Ufida.T.ARAP.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.ARAP.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
