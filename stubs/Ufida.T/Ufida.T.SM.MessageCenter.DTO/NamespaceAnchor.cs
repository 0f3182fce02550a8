// Stand-in for the namespace Ufida.T.SM.MessageCenter.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.MessageCenter.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
