// Stand-in for the namespace Ufida.T.Language, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Language
{
    internal static class NamespaceAnchor
    {
    }
}
