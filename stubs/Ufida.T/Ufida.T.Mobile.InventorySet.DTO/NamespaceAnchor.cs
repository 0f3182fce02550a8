// Stand-in for the namespace Ufida.T.Mobile.InventorySet.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Mobile.InventorySet.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
