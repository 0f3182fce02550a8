// Stand-in for the namespace Ufida.T.SCM.BP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.BP
{
    internal static class NamespaceAnchor
    {
    }
}
