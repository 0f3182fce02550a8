/*
 * Declares the customer order page. Its preload and load handlers do nothing, and load completion
 * just defers to the PageAspx base behavior.
 */
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;

namespace Lanmeria.EAP.RWS.UIP.B2BMall.CustomerOrder
{
    public class CustomerOrder : PageAspx
    {
        protected override void Page_PreLoad()
        {
           
        }        

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {

        }
    }
}
