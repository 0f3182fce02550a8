// Stand-in for Ufida.T.GL.UIP.ExchangeLossProfitTransform.ExchangeTransformCurrencyController, which no part holds: written from its callers.

namespace Ufida.T.GL.UIP.ExchangeLossProfitTransform
{
    public class ExchangeTransformCurrencyController : Ufida.T.BAP.Web.Base.IController
    {
    }
}
