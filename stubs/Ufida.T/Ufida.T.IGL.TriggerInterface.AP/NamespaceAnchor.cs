// Stand-in for the namespace Ufida.T.IGL.TriggerInterface.AP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.IGL.TriggerInterface.AP
{
    internal static class NamespaceAnchor
    {
    }
}
