// Stand-in for Ufida.T.EAP.QueryExt.DTO.SearchInfo: a search (the set of items that can be searched on), by name.
namespace Ufida.T.EAP.QueryExt.DTO
{
    public class SearchInfo
    {
        public string ID { get; set; }
        public string Name { get; set; }
    }
}
