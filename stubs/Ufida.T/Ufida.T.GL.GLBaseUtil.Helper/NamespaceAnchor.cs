// Stand-in for the namespace Ufida.T.GL.GLBaseUtil.Helper, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.GL.GLBaseUtil.Helper
{
    internal static class NamespaceAnchor
    {
    }
}
