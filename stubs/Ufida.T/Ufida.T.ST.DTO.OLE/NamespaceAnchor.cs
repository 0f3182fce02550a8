// Stand-in for the namespace Ufida.T.ST.DTO.OLE, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.ST.DTO.OLE
{
    internal static class NamespaceAnchor
    {
    }
}
