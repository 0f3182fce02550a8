// Stand-in for Ufida.T.GL.UIP.SalesCostTransform.SalesCostTransformController_Step3, which no part holds: written from its callers.

namespace Ufida.T.GL.UIP.SalesCostTransform
{
    public class SalesCostTransformController_Step3 : Ufida.T.BAP.Web.Base.IController
    {
    }
}
