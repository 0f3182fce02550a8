// Stand-in for the namespace Ufida.T.Frameworks.Common, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Frameworks.Common
{
    internal static class NamespaceAnchor
    {
    }
}
