// Stand-in for Ufida.T.MP.DTO.InventoryLineComparer, which no part holds: written from its callers.

namespace Ufida.T.MP.DTO
{
    public class InventoryLineComparer : System.Collections.Generic.IComparer<InventoryLine>
    {
        // Lines in the order of their inventory's code.
        public int Compare(InventoryLine x, InventoryLine y)
        {
            return string.CompareOrdinal(x.InventoryCode, y.InventoryCode);
        }
    }
}
