// Stand-in for the namespace Ufida.T.EAP.DTO.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.DTO.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
