// Stand-in for the namespace Ufida.T.SM.Utils, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.Utils
{
    internal static class NamespaceAnchor
    {
    }
}
