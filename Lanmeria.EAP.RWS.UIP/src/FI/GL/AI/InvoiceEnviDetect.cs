/*
 * A wizard step page that adds no controls of its own and leaves load completion entirely to the
 * navigator base.
 */
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.BAP.Web.Navigator;

namespace Lanmeria.EAP.RWS.UIP.FI.GL.AI
{
    public class InvoiceEnviDetect : NavigatorStepPage
    {
        protected override void Page_PreLoad()
        {
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
    }
}
