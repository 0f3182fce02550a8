// Stand-in for the namespace CAP.Base.Elements, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace CAP.Base.Elements
{
    internal static class NamespaceAnchor
    {
    }
}
