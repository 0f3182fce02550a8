// Stand-in for the namespace Ufida.T.Print, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Print
{
    internal static class NamespaceAnchor
    {
    }
}
