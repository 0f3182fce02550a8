// Stand-in for the namespace com.ddtc.sc, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace com.ddtc.sc
{
    internal static class NamespaceAnchor
    {
    }
}
