// Stand-in for the namespace Smart.Pagination, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Smart.Pagination
{
    internal static class NamespaceAnchor
    {
    }
}
