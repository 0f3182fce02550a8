// Stand-in for the namespace Ufida.T.SCM.SCMUIPBase, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.SCMUIPBase
{
    internal static class NamespaceAnchor
    {
    }
}
