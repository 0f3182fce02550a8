// Stand-in for the namespace Ufida.T.SA.Manager, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.Manager
{
    internal static class NamespaceAnchor
    {
    }
}
