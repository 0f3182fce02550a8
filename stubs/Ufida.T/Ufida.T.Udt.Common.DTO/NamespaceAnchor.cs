// Stand-in for the namespace Ufida.T.Udt.Common.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Udt.Common.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
