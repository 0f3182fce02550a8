// Stand-in for Ufida.T.SA.Interface.IMBAAInventory, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.Interface
{
    public interface IMBAAInventory
    {
        Dictionary<string, List<Ufida.T.SA.DTO.InventoryImageEntity>> GetInventoryImageList(Dictionary<string, string> invImageDic);
    }
}
