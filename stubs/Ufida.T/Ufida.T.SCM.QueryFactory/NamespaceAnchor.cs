// Stand-in for the namespace Ufida.T.SCM.QueryFactory, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.QueryFactory
{
    internal static class NamespaceAnchor
    {
    }
}
