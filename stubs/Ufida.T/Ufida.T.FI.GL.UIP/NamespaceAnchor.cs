// Stand-in for the namespace Ufida.T.FI.GL.UIP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.FI.GL.UIP
{
    internal static class NamespaceAnchor
    {
    }
}
