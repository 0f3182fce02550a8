// Stand-in for the namespace Ufida.T.Merchandise.Cloud.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Merchandise.Cloud.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
