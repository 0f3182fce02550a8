// Stand-in for the namespace Ufida.T.AA.BankStatement.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.AA.BankStatement.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
