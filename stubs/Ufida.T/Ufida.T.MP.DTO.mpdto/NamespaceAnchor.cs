// Stand-in for the namespace Ufida.T.MP.DTO.mpdto, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.MP.DTO.mpdto
{
    internal static class NamespaceAnchor
    {
    }
}
