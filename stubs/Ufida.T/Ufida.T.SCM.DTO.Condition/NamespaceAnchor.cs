// Stand-in for the namespace Ufida.T.SCM.DTO.Condition, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.DTO.Condition
{
    internal static class NamespaceAnchor
    {
    }
}
