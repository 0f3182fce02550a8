// Stand-in for the namespace Ufida.T.Enums, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Enums
{
    internal static class NamespaceAnchor
    {
    }
}
