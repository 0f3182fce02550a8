// Stand-in for the namespace Ufida.T.SA.Interface.Marketing, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SA.Interface.Marketing
{
    internal static class NamespaceAnchor
    {
    }
}
