// Stand-in for Ufida.T.GL.UIP.ExchangeLossProfitTransform.ExchangeLossProfitTrailInfoController, which no part holds: written from its callers.

namespace Ufida.T.GL.UIP.ExchangeLossProfitTransform
{
    public class ExchangeLossProfitTrailInfoController : Ufida.T.BAP.Web.Base.IController
    {
    }
}
