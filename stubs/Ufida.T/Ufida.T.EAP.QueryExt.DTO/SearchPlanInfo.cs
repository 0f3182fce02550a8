// Stand-in for Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo: a saved search plan, its search and the items it shows.
using System.Collections.Generic;

namespace Ufida.T.EAP.QueryExt.DTO
{
    public class SearchPlanInfo
    {
        /// <summary>The plan's id: callers set it as a string (the form-report search) and read it as an int (the
        /// column-set pages) or as text.</summary>
        public dynamic ID { get; set; }
        public SearchInfo SearchInfo { get; set; }
        public SearchStyle SearchStyle { get; set; }
        public int MaxItemCount { get; set; }
        public SearchPlanItemCollection SearchPlanItems { get; set; } = new SearchPlanItemCollection();

        public string UserID { get; set; }
        public string PlanName { get; set; }

        public bool IsDisplay { get; set; }
        public int SourcePlanId { get; set; }
        public Dictionary<string, dynamic> Attributes { get; set; }
        public dynamic GroupItemInfos { get; set; }
    }
}
