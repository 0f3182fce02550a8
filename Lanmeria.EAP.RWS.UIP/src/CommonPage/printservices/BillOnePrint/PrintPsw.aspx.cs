/*
 * Shows the page used when a voucher's print limit is reached: it states the maximum print count
 * for the voucher and asks for a password. The controls are created as fields and added in
 * Page_PreLoad; Page_Load sets their texts from resources and passes the voucher name to the
 * client script. The client then calls the Ajax method Click, which checks the entered password
 * through the print setting service and returns the result.
 */
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using System.Web;
using AjaxPro;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Print.Interface;
using Ufida.T.EAP.Print.Controller;
using Ufida.T.EAP.Print.Utils;
using Ufida.T.EAP.PrintSetting.Interface;


namespace Lanmeria.EAP.RWS.UIP.CommonPage.printservices.BillOnePrint
{
    /// <summary>
    /// The page's [AjaxMethod] members are exposed to client script under "Print_PrintPswCheck";
    /// Page_Load registers the type for AjaxPro.
    /// </summary>
    [AjaxNamespace("Print_PrintPswCheck")]
    public class PrintPswCheck : PageAspx
    {
        #region 后台控件
        /// <summary>
        /// 控制描述标签
        /// </summary>
        protected readonly Label tips = new Label { ID = "tips" };

        /// <summary>
        /// 操作指南标签
        /// </summary>
        protected readonly Label guide = new Label { ID = "guide" };

        /// <summary>
        /// 密码文本框
        /// </summary>
        protected readonly TextBox psw = new TextBox
        {
            Height = new Unit("15px"),
            TextMode = TextBoxMode.Password,
            ID="psw",
        };

        /// <summary>
        /// 保存按钮
        /// </summary>
        protected readonly Button ok = new Button { ID = "ok", CssClass = "btn_normal"};
        
        #endregion

        /// <summary>
        /// Set from the query string in Page_Load and used there for the limit lookup and the
        /// client variable.
        /// </summary>
        private string voucherName;

        /// <summary>
        /// The field controls are added before Load so that they are part of the page when
        /// Page_Load sets their texts.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(tips);
            this.AddControls(guide);
            this.AddControls(psw);
            this.AddControls(ok);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Expiry in the past, no-cache and no-store together keep the browser from serving a
            // cached copy of this page.
            Response.Buffer = true;
            Response.ExpiresAbsolute = System.DateTime.Now.AddDays(-1);
            Response.Cache.SetExpires(System.DateTime.Now.AddDays(-1));
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Response.Cache.SetNoStore(); 
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(PrintPswCheck));
            this.Title = this.GetGlobalResourceObject("BAP", "PrintLimitControl").ToString();
            this.ok.Text = this.GetGlobalResourceObject("BAP", "OK").ToString();
            this.voucherName = this.Request.QueryString["voucherName"];
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "PrintPswCheck",
                "var voucherName = '" + HttpUtility.JavaScriptStringEncode(this.voucherName) + "';");
            var coreApi = new PrintCoreApi();
            string limitCount = coreApi.GetMaxPrintCount(voucherName);
            string vouTitle = "当前单据";
            // The resource is a format string filled with the fixed voucher title and the maximum
            // count returned by GetMaxPrintCount.
            this.tips.Text = string.Format(this.GetGlobalResourceObject("BAP", "OverflowPrintLimitedCount").ToString(), vouTitle, limitCount);
            this.guide.Text = this.GetGlobalResourceObject("BAP", "PrintLimitPassword").ToString();
        }

        /// <summary>
        /// Uses the voucherName passed by the caller, not the field, and returns the service's
        /// answer on whether the password matches the one set for that voucher.
        /// </summary>
        [AjaxMethod]
        public bool Click(string voucherName, string text)
        {
            var printstting = ServiceFactory.getService() as IPrintSetting;
            return printstting.CheckPwdByVoucherInfoName(voucherName, text);
        }
    }
}
