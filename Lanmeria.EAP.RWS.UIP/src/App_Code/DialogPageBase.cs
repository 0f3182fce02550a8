/*
 * Gives dialog pages a way to release their mutex claims when the browser window unloads. After
 * load completes, OnLoadComplete registers the class with AjaxPro and emits a startup script. That
 * script's onbeforeunload handler calls ClearMutexAsClose through the generated DialogPageBase
 * proxy, passing MenuCode and RequestUrl. A page must set both properties before OnLoadComplete
 * runs, or the handler sends whatever unset values they hold.
 */
using System;
using AjaxPro;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.EAP.UIP.Base;
using System.Collections.Generic;
using Ufida.T.EAP.Utils.Security;
using System.Text;

namespace Lanmeria.EAP.RWS.UIP.App_Code
{
    [AjaxNamespace("DialogPageBase")]
    public class DialogPageBase : BasePage
    {
        private string menuCode;

        /// <summary>
        /// 父窗口传递的menucode
        /// </summary>
        public string MenuCode
        {
            get { return menuCode; }
            set { menuCode = value; }
        }
        private string requestUrl;

        /// <summary>
        /// 请求的URL
        /// </summary>
        public string RequestUrl
        {
            get { return requestUrl; }
            set { requestUrl = value; }
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            //注册AJAX
            Utility_RWS.RegisterTypeForAjax(typeof(DialogPageBase));

            StringBuilder script = new StringBuilder();
            script.Append("<script>");
            script.Append("window.onbeforeunload = function() {");
            // The handler calls the proxy only when the DialogPageBase object is truthy on the
            // client.
            script.Append("if(DialogPageBase){");
            script.Append("DialogPageBase.ClearMutexAsClose(");
            // Both values are placed inside single-quoted JavaScript string literals, so each is
            // encoded before it is concatenated into the script.
            script.Append("'" + HttpInterceptor.HtmlEncode(MenuCode) + "'");
            script.Append(",");
            script.Append("'" + System.Web.HttpUtility.JavaScriptStringEncode(RequestUrl) + "'");
            script.Append(")");
            script.Append("}");
            script.Append("}");
            script.Append("</script>");
            this.Page.ClientScript.RegisterStartupScript(GetType(), "ClearMutexAsClose", script.ToString());
        }

        [AjaxMethod]
        public bool ClearMutexAsClose(string mnuCode, string requestUrl)
        {
            bool result = true;
            try
            {
                List<string> functionCodes = new List<string>();
                IMutex mutex = ServiceFactory.getService() as IMutex;
                if (mutex != null)
                {
                    functionCodes = mutex.GetFunctionCodes(mnuCode);
                }

                // If no function codes are found, the menu code itself is used. An empty list gets
                // it added, and an empty first entry is replaced, so ["", "X"] becomes [mnuCode,
                // "X"].
                if (functionCodes.Count == 0)
                    functionCodes.Add(mnuCode);
                else if (functionCodes[0] == "")
                    functionCodes[0] = mnuCode;

                mutex.ClearApplyAsFunctions(requestUrl, functionCodes);
            }
            catch
            {
                // Any exception from the service lookup or the clear becomes a false result
                // instead of reaching the AJAX caller.
                result = false;
            }
            return result;
        }
    }
}
