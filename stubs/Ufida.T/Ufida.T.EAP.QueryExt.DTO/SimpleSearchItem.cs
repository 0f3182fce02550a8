// Stand-in for Ufida.T.EAP.QueryExt.DTO.SimpleSearchItem: a search item as the filter set lists it (shown or not, at its position).
namespace Ufida.T.EAP.QueryExt.DTO
{
    public class SimpleSearchItem
    {
        public string ItemID { get; set; }
        public string FieldTitle { get; set; }
        public bool FilterReadOnly { get; set; }
        public int OrderNum { get; set; }
        public bool Visible { get; set; }
        public string RepelGroup { get; set; }
    }
}
