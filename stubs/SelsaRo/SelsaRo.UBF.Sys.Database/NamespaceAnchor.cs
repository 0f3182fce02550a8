// Stand-in for the namespace SelsaRo.UBF.Sys.Database, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace SelsaRo.UBF.Sys.Database
{
    internal static class NamespaceAnchor
    {
    }
}
