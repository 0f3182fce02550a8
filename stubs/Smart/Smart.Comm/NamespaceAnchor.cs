// Stand-in for the namespace Smart.Comm, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Smart.Comm
{
    internal static class NamespaceAnchor
    {
    }
}
