/*
 * Loads the sale workbench page. On page load it gets a sale delivery service from the service
 * factory and stores the search plan ID that the service returns in the public SearchPlanID
 * property. Pre-load does nothing, and load-complete only calls the base page.
 */
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.EAP.Aop;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Ufida.T.SM.Interface;
using System;
using System.Web.UI;

namespace Lanmeria.EAP.RWS.UIP.SA.CyvariaWorkBenth
{
    public class SaleWorkbench : PageAspx
    {
        /// <summary>
        /// 查询方案ID
        /// </summary>
        public string SearchPlanID { get; set; }

        protected override void Page_PreLoad()
        {
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            ServiceFactory.getService();
            ISaleDeliveryCyvaRiaService service = ServiceFactory.getService() as ISaleDeliveryCyvaRiaService;
            SearchPlanID = service.GetCyvariaSearchPlanId();
        }
    }
}
