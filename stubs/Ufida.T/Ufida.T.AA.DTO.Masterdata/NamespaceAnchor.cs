// Stand-in for the namespace Ufida.T.AA.DTO.Masterdata, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.AA.DTO.Masterdata
{
    internal static class NamespaceAnchor
    {
    }
}
