// Stand-in for the namespace Ufida.T.CS.DTO.SDTransfer, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.CS.DTO.SDTransfer
{
    internal static class NamespaceAnchor
    {
    }
}
