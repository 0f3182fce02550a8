// Stand-in for the namespace Ufida.T.AA.DTO.SDContract, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.AA.DTO.SDContract
{
    internal static class NamespaceAnchor
    {
    }
}
