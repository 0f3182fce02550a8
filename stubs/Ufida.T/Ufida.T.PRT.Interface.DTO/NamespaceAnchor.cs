// Stand-in for the namespace Ufida.T.PRT.Interface.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.PRT.Interface.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
