// Stand-in for the namespace Ufida.T.SA.Enums, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.Enums
{
    internal static class NamespaceAnchor
    {
    }
}
