// Stand-in for the namespace Ufida.T.FI.Base, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.FI.Base
{
    internal static class NamespaceAnchor
    {
    }
}
