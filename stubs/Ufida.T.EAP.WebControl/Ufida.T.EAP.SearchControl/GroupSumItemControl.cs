// Stand-in for Ufida.T.EAP.SearchControl.GroupSumItemControl, which no part holds: a report search's group and sum items.
using System;

namespace Ufida.T.EAP.SearchControl
{
    public class GroupSumItemControl
    {
        public Ufida.T.EAP.Aop.GroupItemInfoCollection GroupSumItemCollection { get; set; }
        public string ReportType { get; set; }
        public bool IsShowSum { get; set; }
        public bool Enabled { get; set; } = true;
        public ReportOptionControl ReportOptionControl { get; } = new ReportOptionControl();
    }
}
