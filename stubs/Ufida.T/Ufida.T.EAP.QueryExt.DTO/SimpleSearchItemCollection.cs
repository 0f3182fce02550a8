// Stand-in for Ufida.T.EAP.QueryExt.DTO.SimpleSearchItemCollection: the filter set's items, found by item ID or position.
using System.Collections.Generic;

namespace Ufida.T.EAP.QueryExt.DTO
{
    public class SimpleSearchItemCollection : List<SimpleSearchItem>
    {
        /// <summary>The item of the ID, or null.</summary>
        public SimpleSearchItem this[string itemId]
        {
            get { return Find(i => i.ItemID == itemId); }
        }

        /// <summary>The first item at the position, or null.</summary>
        public SimpleSearchItem FindByOrderNum(int orderNum)
        {
            return Find(i => i.OrderNum == orderNum);
        }
    }
}
