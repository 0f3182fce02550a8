// Stand-in for the namespace Ufida.T.GL.VO.Notify, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.GL.VO.Notify
{
    internal static class NamespaceAnchor
    {
    }
}
