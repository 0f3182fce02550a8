// Stand-in for the namespace Ufida.T.Business.Scheme.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Business.Scheme.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
