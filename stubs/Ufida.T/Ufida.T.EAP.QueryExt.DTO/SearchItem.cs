// Stand-in for Ufida.T.EAP.QueryExt.DTO.SearchItem: one item of a search, with its control's settings.
namespace Ufida.T.EAP.QueryExt.DTO
{
    public class SearchItem
    {
        public int ID { get; set; }
        public string FieldTitle { get; set; }
        public bool IsSystem { get; set; }
        public bool CanFilterSearch { get; set; }
        public int OrderNum { get; set; }
        public string RepelGroup { get; set; }
        public SearchItemCtrlInfo CtrlInfo { get; set; } = new SearchItemCtrlInfo();

        public string FieldName { get; set; }

        public string BeginDefault { get; set; }
    }
}
