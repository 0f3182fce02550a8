// Stand-in for Ufida.T.SA.Interface.IMBAAInventory, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.Interface
{
    public interface IMBAAInventory
    {
        Ufida.T.SA.DTO.InventoryImageList GetInventoryImageList(Dictionary<string, string> invImageDic);
    }
}
