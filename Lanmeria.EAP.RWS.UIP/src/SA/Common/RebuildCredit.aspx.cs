/*
 * Page with two buttons that start credit maintenance on the server. Page_Load registers the class
 * with AjaxPro so that client script can call its AjaxMethod members under the RebuildCredit
 * namespace. Each of these methods gets the credit occupancy service, runs one operation and
 * reports the outcome as a string code.
 */
namespace Lanmeria.EAP.RWS.UIP.SA.Common
{
    using AjaxPro;
    using Lanmeria.EAP.RWS.Base.Abstractions;
    using Lanmeria.EAP.RWS.Base.Contexts;
    using Lanmeria.EAP.TSystem.Web.UI;
    using Lanmeria.EAP.TSystem.Web.UI.WebControls;
    using System;
    using Ufida.T.EAP.Aop;
    using Ufida.T.SA.Interface;

    [AjaxNamespace("RebuildCredit")]
    public class RebuildCredit : PageAspx
    {

        readonly Button btn_RebuildCredit = new Button { ID = "btn_RebuildCredit", Text = "重整信用" };
        readonly Button btn_RebuilCheckCC = new Button { ID = "btn_RebuilCheckCC", Text = "信用零售校验" };
        #region 预加载
        protected override void Page_PreLoad()
        {
            this.AddControls(this.btn_RebuildCredit);
            this.AddControls(this.btn_RebuilCheckCC);
        }
        #endregion
        #region 呈现之前，Javascript准备，页面多语

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(RebuildCredit));
        }
        /// <summary>
        /// Returns "0" on success and "999" if either the service lookup or the rebuild throws; the
        /// exception is discarded, so the client sees only the code.
        /// </summary>
        [AjaxMethod]
        public string RebuildCredit_Click()
        {

            string result = "0";
            try
            {
                ICreditOccupancyService creditOccupancyBO = ServiceFactory.getService<ICreditOccupancyService>();
                creditOccupancyBO.RebuildCredit();
            }
            catch (Exception)
            {
                result = "999";
            }
            return result;
        }
        /// <summary>
        /// Uses the same result codes as RebuildCredit_Click; the cast gives the null a string
        /// type, so the call binds to a string-parameter overload.
        /// </summary>
        [AjaxMethod]
        public string RebuilCheckCC_Click(PageLoadContext context)
        {
            string result = "0";
            try
            {
                ICreditOccupancyService creditOccupancyBO = ServiceFactory.getService<ICreditOccupancyService>();
                creditOccupancyBO.CheckSellCreditInfo((string)null);
            }
            catch(Exception)
            {
                result = "999";
            }
            return result;
        }
    }
}
