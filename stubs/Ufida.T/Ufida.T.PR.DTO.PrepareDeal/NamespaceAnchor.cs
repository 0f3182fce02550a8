// Stand-in for the namespace Ufida.T.PR.DTO.PrepareDeal, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.PR.DTO.PrepareDeal
{
    internal static class NamespaceAnchor
    {
    }
}
