// Stand-in for the namespace Ufida.T.FI.Interface.GL, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.FI.Interface.GL
{
    internal static class NamespaceAnchor
    {
    }
}
