// Stand-in for the namespace Ufida.T.SM.Interface.DTO.OnLine, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.Interface.DTO.OnLine
{
    internal static class NamespaceAnchor
    {
    }
}
