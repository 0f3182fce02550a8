// Stand-in for the namespace Ufida.T.DTO.Base.Common, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.DTO.Base.Common
{
    internal static class NamespaceAnchor
    {
    }
}
