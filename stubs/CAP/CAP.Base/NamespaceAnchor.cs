// Stand-in for the namespace CAP.Base, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace CAP.Base
{
    internal static class NamespaceAnchor
    {
    }
}
