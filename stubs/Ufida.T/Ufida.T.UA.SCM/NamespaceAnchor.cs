// Stand-in for the namespace Ufida.T.UA.SCM, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UA.SCM
{
    internal static class NamespaceAnchor
    {
    }
}
