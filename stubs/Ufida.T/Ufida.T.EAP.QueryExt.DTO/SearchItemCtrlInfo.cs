// Stand-in for Ufida.T.EAP.QueryExt.DTO.SearchItemCtrlInfo: the settings of a search item's control.
namespace Ufida.T.EAP.QueryExt.DTO
{
    public class SearchItemCtrlInfo
    {
        public bool FilterReadOnly { get; set; }

        public int ID { get; set; }
        public bool CanSQL { get; set; }
        public bool ShowComboButton { get; set; }
        public bool ShowRefButton { get; set; }
        public string RefWhere { get; set; }
        public string DropDownStyle { get; set; }
        public string DropDownPanelID { get; set; }
        public string ValueType { get; set; }
        public string EnumName { get; set; }
        public int MaxLength { get; set; }
        public dynamic ControlType { get; set; }
        public bool AllowAdd { get; set; }
        public bool AllowEdit { get; set; }
    }
}
