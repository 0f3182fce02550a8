// Stand-in for Ufida.T.SCM.BusinessApplication.SCMMBHelper, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

using Ufida.T.MP.DTO;

namespace Ufida.T.SCM.BusinessApplication
{
    public class SCMMBHelper
    {
        /// <summary>Each inventory's free items for the mobile card: the free items in use (freeitem0..9), each with the values
        /// of its enumeration that the inventory may take; none where no free item is in use.</summary>
        public Dictionary<string, List<Ufida.T.MB.DTO.FreeItemEntity>> GetFreeItemsByInventoryIDs(List<string> invIds)
        {
            var inventories = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.AA.Interface.IInventoryService>();
            var result = new Dictionary<string, List<Ufida.T.MB.DTO.FreeItemEntity>>();
            List<string> used = inventories.GetFreeItemUsedCollectionList();
            foreach (string id in used.Count == 0 ? new List<string>() : invIds)
            {
                result[id] = used.ConvertAll(item => new Ufida.T.MB.DTO.FreeItemEntity { Name = item, Values = inventories.GetFreeEnumAvail("enum" + item, id) });
            }
            return result;
        }

        public bool IsHasWarehoseAuth(object ctx, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
