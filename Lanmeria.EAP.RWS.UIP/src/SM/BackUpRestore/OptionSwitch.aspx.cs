/*
 * A settings page with a single checkbox that mirrors the "IsCollectLog" system option. On the
 * first, non-postback load, Page_Load reads the option and ticks the box only when the stored
 * value is exactly "1". The client then calls BtnOK_Click through AjaxPro. That call stores "1" or
 * "0" back to the option, sets the log status to "running" or "stop" to match, and returns "ok" on
 * success or "" when it fails.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using AjaxPro;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.AccountOption.Interface;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.RWS.Base;
using Ufida.T.EAP.Aop;
using Ufida.T.SM.Interface;
using Ufida.T.UIP.Base.ExceptionHandler;
namespace Lanmeria.EAP.RWS.UIP.SM.BackUpRestore
{
    [AjaxNamespace("OptionSwitch")]
    public class OptionSwitch : BasePage
    {
        /// <summary>
        /// Styles the checkbox and passes it to AddControls before load, so that Page_Load can set
        /// its Checked state afterwards.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.IsCollectLog.AddStyle("margin: 0;vertical-align: bottom;");
            this.AddControls(new[]
            {
                this.IsCollectLog
            });
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!base.Page.IsPostBack)
            {
                IDictionary<string, string> values = ServiceFactory.getService<ISystemOptionService>().GetValues(new List<string>
                {
                    "IsCollectLog"
                });
                // The default "0" covers a null dictionary and a missing key, and both leave the
                // box unchecked.
                string collectLog = "0";
                if (values != null && values.ContainsKey("IsCollectLog"))
                {
                    collectLog = values["IsCollectLog"];
                }
                // Only the exact string "1" ticks the box. Values such as " 1", "true" or "01" all
                // untick it.
                if (!string.IsNullOrWhiteSpace(collectLog) && collectLog == "1")
                {
                    this.IsCollectLog.Checked = true;
                }
                else
                {
                    this.IsCollectLog.Checked = false;
                }
            }
            // This runs on every request, postbacks included, so the AJAX registration is never
            // skipped.
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(OptionSwitch));
        }

        [AjaxMethod]
        public string BtnOK_Click(bool isChecked)
        {
            string result;
            try
            {
                var info = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo;
                if (!info.IsLogin)
                {
                    throw new SessionException();
                }
                // The option is written before the log status changes. If ChangeStatusMSPLog
                // throws, the option update has already been made and the method still returns "".
                ServiceFactory.getService<ISystemOptionService>().Update("IsCollectLog", isChecked ? "1" : "0");
                (ServiceFactory.getService() as IAccountService).ChangeStatusMSPLog(isChecked ? "running" : "stop");
                result = "ok";
            }
            catch (Exception objE)
            {
                ExceptionHandlerFactory.GetExceptionHandler(objE).Handle(base.Page);
                result = "";
            }
            return result;
        }

        /// <summary>
        /// The initial Checked = true is overwritten by Page_Load on the first load.
        /// </summary>
        private readonly CheckBox IsCollectLog = new CheckBox
        {
            ID = "IsCollectLog",
            Checked = true,
            Text = "加入用户体验改进计划"
        };
    }
}
