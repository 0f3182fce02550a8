// Stand-in for the namespace Ufida.T.GL.Interface.AI, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.GL.Interface.AI
{
    internal static class NamespaceAnchor
    {
    }
}
