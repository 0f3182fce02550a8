// Stand-in for the namespace Ufida.T.SM.DataAccess, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.DataAccess
{
    internal static class NamespaceAnchor
    {
    }
}
