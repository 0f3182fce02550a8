// Stand-in for the namespace Ufida.T.SCM.Interface.InventoryAccount, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.Interface.InventoryAccount
{
    internal static class NamespaceAnchor
    {
    }
}
