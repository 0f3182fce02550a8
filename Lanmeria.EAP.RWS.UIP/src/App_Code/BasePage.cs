/*
 * Supplies this namespace's page base, adding nothing to the Ufida.T.EAP.UIP.Base.BasePage it
 * inherits.
 */
namespace Lanmeria.EAP.RWS.UIP.App_Code
{
    public class BasePage : Ufida.T.EAP.UIP.Base.BasePage
    {
    }
}
