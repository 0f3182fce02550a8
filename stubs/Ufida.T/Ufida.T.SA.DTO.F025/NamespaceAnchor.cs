// Stand-in for the namespace Ufida.T.SA.DTO.F025, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.DTO.F025
{
    internal static class NamespaceAnchor
    {
    }
}
