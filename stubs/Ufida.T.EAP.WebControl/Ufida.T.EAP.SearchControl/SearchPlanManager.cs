// Stand-in for Ufida.T.EAP.SearchControl.SearchPlanManager, which no part holds: a report search's plan manager (shown or not).
using System;

namespace Ufida.T.EAP.SearchControl
{
    public class SearchPlanManager
    {
        public bool Visible { get; set; } = true;
    }
}
