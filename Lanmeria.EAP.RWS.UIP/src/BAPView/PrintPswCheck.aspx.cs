/*
 * Shows a password prompt after a print-count limit is exceeded and decides whether printing may
 * go on. Page_Load turns off caching, reads voucherName, code and count from the query string,
 * looks up the menu name for code and builds the message. It also wires the OK button. On click,
 * the typed password is checked against the voucher name kept in a field. Then either a script
 * sets returnValue to 'ok' and hides the hosting modal dialog, or an alert is shown.
 */
using System;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Cache;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.BAP.Web.Base;
using Lanmeria.EAP.TSystem.Web.UI;
using Ufida.T.BAP.Base.Services;
using Ufida.T.BAP.DTO;
using Ufida.T.BAP.Web.Service;
using Ufida.T.BAP.Web.Manager;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using AjaxPro;
using Ufida.T.EAP.DataStruct.DataCache;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.EAP.WF.DTO;
using Lanmeria.EAP.Base.Utils;
using Ufida.T.EAP.Message.Interface;
using Ufida.T.EAP.Domains;
using Ufida.T.SCM.Interface.Voucher;
using Ufida.T.EAP.Aop;
using Ufida.T.ST.Interface;
using Ufida.T.EAP.DTOAndExcelTransfer;
using Ufida.T.SA.Interface;
using Ufida.T.EAP.Message.DTO;
using Ufida.T.BAP.Base.Util;
using Ufida.T.SD.Interface;
using Ufida.T.SD.DTO;
using Ufida.T.EAP.QueryExt.DTO;
using Lanmeria.EAP.TSystem.Web.UI.Exceptions;
using Ufida.T.EAP.WebControls;
using Lanmeria.EAP.RWS.Base.Core;
using Ufida.T.EAP.AopBase;
using Ufida.T.AA.Interface;
using Ufida.T.SCM.Interface;
using Ufida.T.AA.DTO;
using Smart.Web.UI.WebControls;
using Ufida.T.EAP.QueryExt.Web;
using Ufida.T.BAP.Web.BaseInfo;

using Ufida.T.AA.Web.AA;
using Ufida.T.SM.Login.UIP_RWS;
using Ufida.T.EAP.Privilege.Interface;
using Lanmeria.EAP.TSystem.Web;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.BAP.Base.Method;
using Ufida.T.EAP.Privilege.UIP_RWS;
using Ufida.T.BAP.Base;
using Ufida.T.BAP.BaseInfo.AA.QueryForm;
using Ufida.T.EAP.PrintSetting.Interface;
using Lanmeria.EAP.RWS.Base.Abstractions;

namespace Lanmeria.EAP.RWS.UIP.BAPView
{
    public class PrintPswCheck : PageAspx
    {
        private readonly Label tips = new Label() { ID = "tips" };
        private readonly Label guide = new Label() { ID = "guide" };
        private readonly TextBox psw = new TextBox { Height = new Unit("15px"), TextMode = TextBoxMode.Password, ID = "psw" };
        private readonly Button ok = new Button() { ID = "ok", CssClass="btn_normal" };
        /// <summary>
        /// Set in Page_Load from the query string and read in ok_Click. Page_Load runs before
        /// control events on a postback, so the click sees the current request's value.
        /// </summary>
        string voucherName;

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
            // Expiry is pushed into the past on both the legacy Response properties and the cache
            // policy, and storing is forbidden. The browser therefore refetches this prompt
            // instead of showing a cached copy.
            Response.Buffer = true;
            Response.ExpiresAbsolute = System.DateTime.Now.AddDays(-1);
            Response.Cache.SetExpires(System.DateTime.Now.AddDays(-1));
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Response.Cache.SetNoStore();

            this.Title = this.GetGlobalResourceObject("BAP", "PrintLimitControl").ToString(); //"打印限制";
            ok.Text = this.GetGlobalResourceObject("BAP", "OK").ToString();
            
            voucherName = Request.QueryString["voucherName"];
            string code = Request.QueryString["code"];
            string count = Request.QueryString["count"];

            IMenuService svracc = ServiceFactory.getService() as IMenuService;
            // The menu name used in the message comes from this lookup by the code query
            // parameter.
            MenuDTO menuDTO = svracc.GetMenuNameByCode(code);
            string menuname = menuDTO.Name;
            string temp = this.GetGlobalResourceObject("BAP", "OverflowPrintLimitedCount").ToString();//"{0}已经超出打印限制数量{1}"
            // The resource template receives the menu name as {0} and the HTML-encoded count from
            // the query string as {1}.
            tips.Text = string.Format(temp, menuname, System.Web.HttpUtility.HtmlEncode(count));

            // Event wiring does not persist across requests, so the handler is attached on each
            // load. ASP.NET raises the click after Page_Load, so the handler is in place in time.
            ok.Click += new EventHandler(ok_Click);
            guide.Text = this.GetGlobalResourceObject("BAP", "PrintLimitPassword").ToString();
            
        }

        //点确定按钮。
        void ok_Click(object sender, EventArgs e)
        {
            string resultPwd = psw.Text;
            IPrintSetting svr = ServiceFactory.getService() as IPrintSetting;
            // The check uses only the voucher name and the typed password; count and code play no
            // part in it.
            bool sucess = svr.CheckPwdByVoucherInfoName(this.voucherName, resultPwd);
            if (sucess)
            {
                // Sets returnValue and hides the dialog through frameElement.modalDialog. This
                // assumes the page runs inside a frame hosted by such a modal.
                string script = "returnValue='ok';frameElement.modalDialog.modal('hide');";
                this.ClientScript.RegisterClientScriptBlock(this.GetType(), "dd", script, true);
            }
            else
            {
                // Registered as a startup script, so the alert runs once the returned page has
                // loaded and the dialog stays open for another attempt.
                string script = "alert('密码不正确，不能打印!');";
                this.ClientScript.RegisterStartupScript(this.GetType(), "dd", script, true);
            }
        }



    }

}
