// Stand-in for the namespace Ufida.T.SCM.DTO.Enums, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.DTO.Enums
{
    internal static class NamespaceAnchor
    {
    }
}
