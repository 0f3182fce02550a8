// Stand-in for the namespace Ufida.T.SCM.UIP.MaterialFilter.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.UIP.MaterialFilter.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
