// Stand-in for what IMBAAInventory.GetInventoryImageList answers: each inventory's images by its id; its callers hold
// it as a Dictionary of List and as a Dictionary of IList.
using System.Collections.Generic;
using System.Linq;

namespace Ufida.T.SA.DTO
{
    public class InventoryImageList : Dictionary<string, List<InventoryImageEntity>>
    {
        public static implicit operator Dictionary<string, IList<InventoryImageEntity>>(InventoryImageList images)
        {
            return images == null ? null : images.ToDictionary(i => i.Key, i => (IList<InventoryImageEntity>)i.Value);
        }
    }
}
