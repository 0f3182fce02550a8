// Stand-in for the namespace TSystem.Util, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace TSystem.Util
{
    internal static class NamespaceAnchor
    {
    }
}
