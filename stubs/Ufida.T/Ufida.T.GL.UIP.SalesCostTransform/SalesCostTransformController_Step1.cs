// Stand-in for Ufida.T.GL.UIP.SalesCostTransform.SalesCostTransformController_Step1, which no part holds: written from its callers.

namespace Ufida.T.GL.UIP.SalesCostTransform
{
    public class SalesCostTransformController_Step1 : Ufida.T.BAP.Web.Base.IController
    {
    }
}
