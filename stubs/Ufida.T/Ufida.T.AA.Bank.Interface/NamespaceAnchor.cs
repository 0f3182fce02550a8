// Stand-in for the namespace Ufida.T.AA.Bank.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.AA.Bank.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
