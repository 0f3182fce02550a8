// Stand-in for the namespace Ufida.T.Attachment.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Attachment.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
