// Stand-in for the namespace Ufida.T.MP.Enums, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.MP.Enums
{
    internal static class NamespaceAnchor
    {
    }
}
