// Stand-in for the namespace Ufida.T.SM.Base.DTO.Basic, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.Base.DTO.Basic
{
    internal static class NamespaceAnchor
    {
    }
}
