// Stand-in for Ufida.T.EAP.QueryExt.DTO.SearchItemCollection: the items of a search.
using System.Collections.Generic;

namespace Ufida.T.EAP.QueryExt.DTO
{
    public class SearchItemCollection : List<SearchItem>
    {
    }
}
