// Stand-in for the namespace Ufida.T.CS.DTO.BP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.CS.DTO.BP
{
    internal static class NamespaceAnchor
    {
    }
}
