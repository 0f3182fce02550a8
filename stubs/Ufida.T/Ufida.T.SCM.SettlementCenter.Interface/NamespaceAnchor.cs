// Stand-in for the namespace Ufida.T.SCM.SettlementCenter.Interface, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.SettlementCenter.Interface
{
    internal static class NamespaceAnchor
    {
    }
}
