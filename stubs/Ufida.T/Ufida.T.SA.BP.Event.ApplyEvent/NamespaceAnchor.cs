// Stand-in for the namespace Ufida.T.SA.BP.Event.ApplyEvent, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.BP.Event.ApplyEvent
{
    internal static class NamespaceAnchor
    {
    }
}
