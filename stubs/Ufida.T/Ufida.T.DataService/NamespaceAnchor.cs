// Stand-in for the namespace Ufida.T.DataService, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.DataService
{
    internal static class NamespaceAnchor
    {
    }
}
