// Stand-in for the namespace Ufida.T.EAP.Interface.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Interface.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
