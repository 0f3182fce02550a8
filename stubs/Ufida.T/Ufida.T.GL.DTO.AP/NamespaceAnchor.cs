// Stand-in for the namespace Ufida.T.GL.DTO.AP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.GL.DTO.AP
{
    internal static class NamespaceAnchor
    {
    }
}
