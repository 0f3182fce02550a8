// Stand-in for the namespace Ufida.T.SM.DTO.WorkFlow, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.DTO.WorkFlow
{
    internal static class NamespaceAnchor
    {
    }
}
