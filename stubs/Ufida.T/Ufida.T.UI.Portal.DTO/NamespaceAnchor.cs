// Stand-in for the namespace Ufida.T.UI.Portal.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UI.Portal.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
