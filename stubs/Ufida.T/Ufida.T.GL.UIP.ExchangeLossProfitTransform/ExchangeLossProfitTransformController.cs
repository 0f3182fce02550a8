// Stand-in for Ufida.T.GL.UIP.ExchangeLossProfitTransform.ExchangeLossProfitTransformController, which no part holds: written from its callers.

namespace Ufida.T.GL.UIP.ExchangeLossProfitTransform
{
    public class ExchangeLossProfitTransformController : Ufida.T.BAP.Web.Base.IController
    {
    }
}
