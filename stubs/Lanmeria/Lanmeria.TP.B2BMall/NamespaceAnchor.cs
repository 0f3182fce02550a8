// Stand-in for the namespace Lanmeria.TP.B2BMall, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.TP.B2BMall
{
    internal static class NamespaceAnchor
    {
    }
}
