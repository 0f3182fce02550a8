// Stand-in for the namespace Ufida.T.UA.External, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UA.External
{
    internal static class NamespaceAnchor
    {
    }
}
