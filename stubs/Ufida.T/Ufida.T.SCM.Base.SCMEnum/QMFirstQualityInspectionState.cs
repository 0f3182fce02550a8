// Stand-in for Ufida.T.SCM.Base.SCMEnum.QMFirstQualityInspectionState, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base.SCMEnum
{
    public class QMFirstQualityInspectionState
    {
        public static dynamic Qualified { get; set; }
        public static dynamic NotToInspect { get; set; }
        public static dynamic Inspecting { get; set; }
    }
}
