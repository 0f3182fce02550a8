/*
 * Drives the partner discount sync page. Every load, postbacks included, reads the sync progress
 * and starts a new ManualSync through the async service only when progress.Item1 is 0 or 100, so a
 * reload while Item1 holds another value starts nothing. The client polls GetProgress over AjaxPro
 * for the same three-part tuple.
 */
using System;
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.B2BMall.Interface;
using Ufida.T.EAP.Aop;

namespace Lanmeria.EAP.RWS.UIP.B2BMall
{
    [AjaxNamespace("B2BMall_PartnerDiscountSync")]
    public class PartnerDiscountSync : PageAspx
    {
        protected override void Page_PreLoad()
        {

        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        #region Page Events

        protected void Page_Load(object sender, EventArgs e)
        {
            //Ajax注册
            Utility_RWS.RegisterTypeForAjax(typeof(PartnerDiscountSync));

            //自动启动异步任务
            var progress = ServiceFactory.getService<IB2BPartnerDiscount>().GetProgress();
            if (progress.Item1 == 0 || progress.Item1 == 100)
            {
                // The listener passed is null, so progress is learned only by polling GetProgress.
                var service = ServiceFactory.getAyncService((AyncListener)null) as IB2BPartnerDiscount;
                service.ManualSync();
            }
        }



        #endregion

        #region ajax methods
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public Tuple<int, string, string> GetProgress()
        {
            return ServiceFactory.getService<IB2BPartnerDiscount>().GetProgress();
        }
        #endregion
    }
}
