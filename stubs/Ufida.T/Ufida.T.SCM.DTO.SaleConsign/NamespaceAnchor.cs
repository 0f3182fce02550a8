// Stand-in for the namespace Ufida.T.SCM.DTO.SaleConsign, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.DTO.SaleConsign
{
    internal static class NamespaceAnchor
    {
    }
}
