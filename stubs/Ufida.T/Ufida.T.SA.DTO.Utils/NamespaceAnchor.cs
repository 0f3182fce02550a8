// Stand-in for the namespace Ufida.T.SA.DTO.Utils, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.DTO.Utils
{
    internal static class NamespaceAnchor
    {
    }
}
