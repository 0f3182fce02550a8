// Stand-in for the namespace Ufida.T.AA.DTO.Config, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.AA.DTO.Config
{
    internal static class NamespaceAnchor
    {
    }
}
