// Stand-in for the namespace Ufida.T.SM.Interface.DTO.Management, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.Interface.DTO.Management
{
    internal static class NamespaceAnchor
    {
    }
}
