// Stand-in for the namespace Ufida.T.IGL.TriggerInterface.GL, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.IGL.TriggerInterface.GL
{
    internal static class NamespaceAnchor
    {
    }
}
