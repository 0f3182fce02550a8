// Stand-in for Ufida.T.EAP.SearchControl.ReportSearchControl, which no part holds: a report's search control, made of
// the plan control, the group/sum items, 002's filter items and options, and the plan manager. Here (beside 002, which
// it needs) rather than in stubs/Ufida.T, which 002 references.
using System;

namespace Ufida.T.EAP.SearchControl
{
    public class ReportSearchControl : global::System.Web.UI.WebControls.WebControl
    {
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit Height { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit Width { get; set; }

        public void AddStyle(string p0)
        {
            global::Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }

        /// <summary>The name of the report's search.</summary>
        public string SearchName { get; set; }

        public SearchPlanControl SearchPlanControl { get; } = new SearchPlanControl();
        public GroupSumItemControl GroupSumItemControl { get; } = new GroupSumItemControl();
        public ReportFilterItemControl ReportFilterItemControl { get; } = new ReportFilterItemControl();
        public ReportOptionControl ReportOptionControl { get; } = new ReportOptionControl();
        public SearchPlanManager SearchPlanManager { get; } = new SearchPlanManager();
    }
}
