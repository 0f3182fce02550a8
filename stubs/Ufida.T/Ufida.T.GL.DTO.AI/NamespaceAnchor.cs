// Stand-in for the namespace Ufida.T.GL.DTO.AI, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.GL.DTO.AI
{
    internal static class NamespaceAnchor
    {
    }
}
