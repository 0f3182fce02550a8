// Stand-in for Ufida.T.UIP.Base.ExceptionHandler.PlanItemInfo, which no part holds: written from its callers.

namespace Ufida.T.UIP.Base.ExceptionHandler
{
    public class PlanItemInfo
    {
    }
}
