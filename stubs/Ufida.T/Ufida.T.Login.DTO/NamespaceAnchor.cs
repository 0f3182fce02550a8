// Stand-in for the namespace Ufida.T.Login.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Login.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
