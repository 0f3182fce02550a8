// Stand-in for the namespace Smart.Data.Utility, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Smart.Data.Utility
{
    internal static class NamespaceAnchor
    {
    }
}
