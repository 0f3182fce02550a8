// Stand-in for the namespace TSystem.MTMsg, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace TSystem.MTMsg
{
    internal static class NamespaceAnchor
    {
    }
}
