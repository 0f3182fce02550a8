// Stand-in for the platform's collection of a search plan's items (SearchPlanInfo.SearchPlanItems): the items in their
// order, and each by the field name of its search item (null where the plan shows none for the field).
using System.Collections.Generic;

namespace Ufida.T.EAP.QueryExt.DTO
{
    public class SearchPlanItemCollection : List<SearchPlanItem>
    {
        public SearchPlanItem this[string fieldName]
        {
            get { return Find(item => item.SearchItem != null && item.SearchItem.FieldName == fieldName); }
        }
    }
}
