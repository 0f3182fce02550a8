// Stand-in for the namespace Ufida.T.SCMHelper, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCMHelper
{
    internal static class NamespaceAnchor
    {
    }
}
