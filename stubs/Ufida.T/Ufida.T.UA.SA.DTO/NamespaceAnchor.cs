// Stand-in for the namespace Ufida.T.UA.SA.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UA.SA.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
