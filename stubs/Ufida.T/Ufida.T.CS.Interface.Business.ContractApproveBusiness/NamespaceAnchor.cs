// Stand-in for the namespace Ufida.T.CS.Interface.Business.ContractApproveBusiness, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.CS.Interface.Business.ContractApproveBusiness
{
    internal static class NamespaceAnchor
    {
    }
}
