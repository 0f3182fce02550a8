// Stand-in for the namespace Ufida.T.DI.BQ.Base, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.DI.BQ.Base
{
    internal static class NamespaceAnchor
    {
    }
}
