// Stand-in for the namespace Ufida.T.SCM.DTO.AA, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.DTO.AA
{
    internal static class NamespaceAnchor
    {
    }
}
