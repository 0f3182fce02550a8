/*
 * Loads a sale workbench page. Page_Load draws a random number into r and reads the general search
 * plan ID from the delivery service into SearchPlanID. Page_LoadComplete sends r as the text
 * replacement "r", so the view gets the value drawn in Page_Load only when that handler has run
 * first.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Interfaces;
using Lanmeria.EAP.RWS.Base.Results;
using System;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Print.Interface;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.SearchControl;
using Ufida.T.SA.Interface;
using Lanmeria.EAP.TSystem.Web.UI;

namespace Lanmeria.EAP.RWS.UIP.SA.Workbench
{
    public class SaleWorkbench : PageAspx
    {
        public string SearchPlanID { get; set; }//获取现存一般意义查询方案
        public double r { get; set; }

        protected override void Page_PreLoad()
        {
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult { Id = "r", Text = r });
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            var rGenerater = new Random();
            // NextDouble returns a value in [0, 1). A new Random is created on each load.
            r = rGenerater.NextDouble();
            // 获取查询方案ID列表数据
            ServiceFactory.getService();
            var cyvariaSearchPlanService = ServiceFactory.getService() as ISaleDeliveryCyvaRiaService;
            SearchPlanID = cyvariaSearchPlanService.GetNormalSearchPlanId();
        }
    }
}
