// Stand-in for the namespace Ufida.T.AA.DTO.DataSrv, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.AA.DTO.DataSrv
{
    internal static class NamespaceAnchor
    {
    }
}
