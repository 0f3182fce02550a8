// Stand-in for the namespace Ufida.T.Excel, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Excel
{
    internal static class NamespaceAnchor
    {
    }
}
