// Stand-in for the namespace Ufida.T.GL.DTO.AccessDataFunc, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.GL.DTO.AccessDataFunc
{
    internal static class NamespaceAnchor
    {
    }
}
