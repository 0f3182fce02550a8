// Stand-in for the namespace Ufida.T.DTO.UAP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.DTO.UAP
{
    internal static class NamespaceAnchor
    {
    }
}
