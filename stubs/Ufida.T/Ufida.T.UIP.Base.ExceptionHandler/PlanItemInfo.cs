// Stand-in for Ufida.T.UIP.Base.ExceptionHandler.PlanItemInfo, which no part holds: written from its callers (the item of
// a search plan, as two pages name it; the plan's items are SearchPlanItems, which derive from it).

namespace Ufida.T.UIP.Base.ExceptionHandler
{
    public class PlanItemInfo
    {
    }
}
