// Stand-in for the namespace Ufida.T.TPTools.Base, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.TPTools.Base
{
    internal static class NamespaceAnchor
    {
    }
}
