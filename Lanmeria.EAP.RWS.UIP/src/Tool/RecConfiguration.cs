using Ufida.T.SM.UIP;

namespace Lanmeria.EAP.RWS.UIP.Tool
{
    /// <summary>
    /// 功能描述：系统属性维护
    /// </summary>
    public class RecConfiguration : TConfigrationControler
    {
    }
}
