/*
 * Shows a page with a grid and a pager of 50 rows per page, runs PendingBizController against the
 * current request, and exposes a client-callable method that maps a code to its configured name.
 * When the request carries mId, the page looks up a matching code and hands it to client script.
 * When From is idesktop, the toolbar and pager containers are hidden.
 */
namespace Lanmeria.EAP.RWS.UIP.Portal
{
    using AjaxPro;
    using Lanmeria.EAP.RWS.Base;
    using Lanmeria.EAP.RWS.Base.Contexts;
    using Lanmeria.EAP.RWS.Base.Abstractions;
    using Lanmeria.EAP.TSystem.Web.UI;
    using System;
    using System.Text;
    using System.Web;
    using Ufida.T.BAP.Web.MVC;
    using Ufida.T.EAP.WebControls;
    using Ufida.T.EAP.WebControls.Grid.DataBind;
    using Ufida.T.PRT.UIP;
    using Ufida.T.PRT.UIP.Config;

    [AjaxNamespace("_PendingBiz")]
    public class PendingBiz : PageAspx
    {
        private readonly Ufida.T.EAP.WebControls.Grid.TongGrid TongGrid1 = new Ufida.T.EAP.WebControls.Grid.TongGrid() { ID = "TongGrid1" };
        private readonly Ufida.T.BAP.Web.UIControl.GridPager GridPager1 = new Ufida.T.BAP.Web.UIControl.GridPager() { ID = "GridPager1", PageSize = 50 };

        protected override void Page_PreLoad()
        {
            // Added during PreLoad, ahead of Page_Load, where the controller is executed.
            AddControls(TongGrid1);
            AddControls(GridPager1);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing mId becomes an empty string, which skips the lookup below.
            string mId = HttpContext.Current.Request["mId"] == null ? string.Empty : HttpContext.Current.Request["mId"].ToString();
            if (!string.IsNullOrEmpty(mId))
            {
                string code = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Portal.Interface.IMessage>().GetCodeByBizCode(mId);
                // Defines a global selectValue variable for the page's client script.
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "PendingBiz", "var selectValue = '" + code + "';", true);
            }
            // Registers this type with AjaxPro so client script can call GetCode.
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(PendingBiz));
            ITController controller = new PendingBizController();
            var requestContext = new Ufida.T.BAP.Web.MVC.RequestContext(this, HttpContext.Current);
            controller.Execute(requestContext);
            // Lowercasing makes the match case-insensitive, so "iDesktop" also hides the toolbar
            // and pager.
            if (!string.IsNullOrEmpty(this.Request.QueryString["From"]) && this.Request.QueryString["From"].ToLower() == "idesktop")
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("document.getElementById('toolbarContainer').style.display ='none';");
                sb.Append("document.getElementById('pagerContainer').style.display ='none';");
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "from", sb.ToString(), true);
            }
        }

        [AjaxMethod]
        public string GetCode(string mId)
        {
            // Null or empty input is returned unchanged, so null yields null.
            if (string.IsNullOrEmpty(mId))
            {
                return mId;
            }
            var pssSection = PRTConfigManager.GetPendingBizSection();
            string name = string.Empty;
            foreach (PendingBizElement pbElement in pssSection.PendingBizInfos)
            {
                // Uses a case-sensitive ordinal match and takes the first hit. With no match the
                // method returns an empty string.
                if (pbElement.Code.Equals(mId))
                {
                    name = pbElement.Name;
                    break;
                }
            }
            return name;
        }
    }
}
