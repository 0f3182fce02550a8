// Stand-in for the namespace Ufida.T.SCM.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
