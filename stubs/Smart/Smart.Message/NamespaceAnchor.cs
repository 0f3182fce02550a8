// Stand-in for the namespace Smart.Message, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Smart.Message
{
    internal static class NamespaceAnchor
    {
    }
}
