// Stand-in for the namespace T.Lanmeria.BIZ.Code, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace T.Lanmeria.BIZ.Code
{
    internal static class NamespaceAnchor
    {
    }
}
