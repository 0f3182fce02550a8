// Stand-in for the namespace Ufida.T.AA.Filter.DTO.NParam, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.AA.Filter.DTO.NParam
{
    internal static class NamespaceAnchor
    {
    }
}
