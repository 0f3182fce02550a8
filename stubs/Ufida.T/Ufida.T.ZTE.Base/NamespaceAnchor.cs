// Stand-in for the namespace Ufida.T.ZTE.Base, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.ZTE.Base
{
    internal static class NamespaceAnchor
    {
    }
}
