// Stand-in for Ufida.T.EAP.SearchControl.SearchPlanControl, which no part holds: the control that shows a search plan,
// base of the simple search control and the report search's plan part (MessageSearchPage passes either as one).
using System;

namespace Ufida.T.EAP.SearchControl
{
    public class SearchPlanControl : global::Lanmeria.EAP.TSystem.Web.UI.Control
    {
        public virtual Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo SearchPlan { get; set; }
        public virtual bool Enabled { get; set; }
        public virtual string SearchPlanSQLWhere { get; set; }
    }
}
