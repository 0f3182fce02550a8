// Stand-in for the namespace CAP.Base.BPD, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace CAP.Base.BPD
{
    internal static class NamespaceAnchor
    {
    }
}
