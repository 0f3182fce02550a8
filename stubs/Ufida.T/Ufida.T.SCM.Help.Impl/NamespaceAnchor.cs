// Stand-in for the namespace Ufida.T.SCM.Help.Impl, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.Help.Impl
{
    internal static class NamespaceAnchor
    {
    }
}
