// Stand-in for the namespace Ufida.T.UA.CO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UA.CO
{
    internal static class NamespaceAnchor
    {
    }
}
