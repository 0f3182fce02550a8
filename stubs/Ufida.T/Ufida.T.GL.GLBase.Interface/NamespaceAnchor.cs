// Stand-in for the namespace Ufida.T.GL.GLBase.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.GL.GLBase.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
