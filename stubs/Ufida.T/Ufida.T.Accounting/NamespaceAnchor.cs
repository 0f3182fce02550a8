// Stand-in for the namespace Ufida.T.Accounting, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Accounting
{
    internal static class NamespaceAnchor
    {
    }
}
