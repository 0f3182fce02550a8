// Stand-in for the namespace Ufida.T.MP.Constants, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.MP.Constants
{
    internal static class NamespaceAnchor
    {
    }
}
