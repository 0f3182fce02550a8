// Stand-in for the namespace Ufida.T.GL.UIP.GLDoc, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.GL.UIP.GLDoc
{
    internal static class NamespaceAnchor
    {
    }
}
