// Stand-in for the namespace Ufida.T.SM.AccountOption.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.AccountOption.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
