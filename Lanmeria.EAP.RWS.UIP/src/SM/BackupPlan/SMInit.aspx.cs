/*
 * Initializes the backup plan list page's data. Page_Load resolves the account service through
 * ServiceFactory with a direct cast to IAccount, so a wrong service type throws
 * InvalidCastException. That exception, like any other from the load, goes to the handler that
 * ExceptionHandlerFactory picks for it. The PreLoad and LoadComplete overrides add nothing to the
 * base behavior.
 */
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using System;
using Ufida.T.EAP.Aop;
using Ufida.T.UIP.Base.ExceptionHandler;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Interfaces;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;

namespace Lanmeria.EAP.RWS.UIP.SM.BackupPlan
{
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    /// <summary>
    ///     备份计划列表数据初始化页面
    /// </summary>
    public class InitServices : PageAspx
    {
        protected override void Page_PreLoad()
        {
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                var service = (IAccount)ServiceFactory.getService();
            }
            catch (Exception ex)
            {
                // The handler receives the page, so the error is reported through it rather than
                // escaping the request.
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
            }
        }
    }
}
