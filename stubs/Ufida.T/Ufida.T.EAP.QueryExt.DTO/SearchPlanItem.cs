// Stand-in for Ufida.T.EAP.QueryExt.DTO.SearchPlanItem: an item that a search plan shows, at its position.
namespace Ufida.T.EAP.QueryExt.DTO
{
    public class SearchPlanItem : Ufida.T.UIP.Base.ExceptionHandler.PlanItemInfo
    {
        public SearchItem SearchItem { get; set; }
        public int OrderNum { get; set; }

        public string ID { get; set; }
        public string BeginText { get; set; }
        public string BeginValue { get; set; }
        public dynamic Ts { get; set; }

        public dynamic EndValue { get; set; }
        public dynamic EndText { get; set; }
        public dynamic RealValue { get; set; }
        public dynamic Selected { get; set; }
    }
}
