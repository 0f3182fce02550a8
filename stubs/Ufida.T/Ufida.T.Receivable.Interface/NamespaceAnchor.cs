// Stand-in for the namespace Ufida.T.Receivable.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Receivable.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
