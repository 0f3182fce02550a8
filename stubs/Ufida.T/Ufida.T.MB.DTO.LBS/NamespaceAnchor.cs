// Stand-in for the namespace Ufida.T.MB.DTO.LBS, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.MB.DTO.LBS
{
    internal static class NamespaceAnchor
    {
    }
}
