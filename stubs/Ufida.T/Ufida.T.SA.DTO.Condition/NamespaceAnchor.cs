// Stand-in for the namespace Ufida.T.SA.DTO.Condition, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.DTO.Condition
{
    internal static class NamespaceAnchor
    {
    }
}
