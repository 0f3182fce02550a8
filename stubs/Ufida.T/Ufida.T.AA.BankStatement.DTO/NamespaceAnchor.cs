// Stand-in for the namespace Ufida.T.AA.BankStatement.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.AA.BankStatement.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
