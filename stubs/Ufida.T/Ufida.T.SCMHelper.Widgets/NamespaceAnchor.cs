// Stand-in for the namespace Ufida.T.SCMHelper.Widgets, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCMHelper.Widgets
{
    internal static class NamespaceAnchor
    {
    }
}
