// Stand-in for the namespace Ufida.T.BAP.BusinessApplication.BusinessNodeTree.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.BusinessApplication.BusinessNodeTree.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
