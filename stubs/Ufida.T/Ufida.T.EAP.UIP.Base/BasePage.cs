// Stand-in for Ufida.T.EAP.UIP.Base.BasePage, the platform's base of the RWS pages.
namespace Ufida.T.EAP.UIP.Base
{
    public class BasePage : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
    }
}
