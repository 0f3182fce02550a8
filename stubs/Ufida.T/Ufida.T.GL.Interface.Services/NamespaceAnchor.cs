// Stand-in for the namespace Ufida.T.GL.Interface.Services, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.GL.Interface.Services
{
    internal static class NamespaceAnchor
    {
    }
}
