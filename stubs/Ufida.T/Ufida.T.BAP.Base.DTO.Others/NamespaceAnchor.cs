// Stand-in for the namespace Ufida.T.BAP.Base.DTO.Others, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Base.DTO.Others
{
    internal static class NamespaceAnchor
    {
    }
}
