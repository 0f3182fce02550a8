/*
 * Loading the page starts a manual stock sync through the asynchronous service whenever the
 * synchronous service reports progress 0 or 100. The AjaxPro method GetProgress lets the client
 * poll the same progress value.
 */
using System;
using Lanmeria.EAP.RWS.Base.Contexts;
using Smart.Data.Utility;
using Ufida.T.BAP.Web;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Logging;



namespace Lanmeria.EAP.RWS.UIP.B2BMall
{
    /// <summary>
    /// 手动同步界面
    /// </summary>
    [AjaxPro.AjaxNamespace("B2BMall_ManualSync")]
    public class ManualSync : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        protected override void Page_PreLoad()
        {
          
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(ManualSync));
            
            Ufida.T.B2BMall.Interface.IB2BStock stockService = ServiceFactory.getService<Ufida.T.B2BMall.Interface.IB2BStock>();
            int progress = stockService.GetManualSyncProgress();
            // Runs on every load, postbacks included. A reading of 45, for example, means a run is
            // under way, so no second run is started.
            if (progress == 0 || progress == 100)
            {
                // Obtains the asynchronous service object and casts it to IB2BStock before calling
                // ManualSync on it.
                var service = ServiceFactory.getAyncService() as Ufida.T.B2BMall.Interface.IB2BStock;
                service.ManualSync();
            }            
        }

        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.Read)]
        public int GetProgress()
        {
            try
            {
                Ufida.T.B2BMall.Interface.IB2BStock stockService = ServiceFactory.getService<Ufida.T.B2BMall.Interface.IB2BStock>();
                return stockService.GetManualSyncProgress();
            }
            catch (BusinessException ex)
            {
                // Turns a BusinessException's error code into its message from the "B2B" resource
                // group. Other exception types pass through unchanged.
                throw new Exception(ResourceHelper.GetResourceValue("B2B", ex.ErrorCode));
            }
        }

    }
}
