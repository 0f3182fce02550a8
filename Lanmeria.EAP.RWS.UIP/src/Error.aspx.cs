/*
 * Builds the error page shown after a failed request. Page_PreLoad registers four empty divs, and
 * Page_Load fills them with a fixed message chosen from Server.GetLastError, the current time and,
 * for a signed-in user, the user name and data source. A separate text replaces the generic one
 * for OutOfMemoryException, so no exception detail reaches the page.
 */
using System;
using System.Text.RegularExpressions;
using Ufida.T.EAP.UIP.FrameWork;
using EAP = Ufida.T.EAP;
using UIP = Ufida.T.UIP;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Utils;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Lock.Interface;
using Ufida.T.Usability;
using Ufida.T.EAP.Utils.Security;
using Ufida.T.EAP.UIP.FrameWork.EasyMenu;
using System.Xml.Serialization;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;

namespace Lanmeria.EAP.RWS.UIP
{
	public class Error : PageAspx
	{
		private readonly HtmlGenericControl CurError = new HtmlGenericControl("div") { ID = "CurError" };
		private readonly HtmlGenericControl CurTime = new HtmlGenericControl("div") { ID = "CurTime" };
		private readonly HtmlGenericControl CurUserName = new HtmlGenericControl("div") { ID = "CurUserName" };
		private readonly HtmlGenericControl CurDsName = new HtmlGenericControl("div") { ID = "CurDsName" };

		protected override void Page_PreLoad()
		{
			AddControls(CurError);
			AddControls(CurTime);
			AddControls(CurUserName);
			AddControls(CurDsName);
		}

		protected override void Page_LoadComplete(PageLoadContext context)
		{
			base.Page_LoadComplete(context);
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			Exception lastError = base.Server.GetLastError();
			string msg = string.Empty;
			string curtime = string.Empty;
			string dsname = string.Empty;
			string username = string.Empty;

			UserInfo user = TPContext.Current.User as UserInfo;

			#region 显示错误信息
			// With no recorded exception msg stays empty, and the page shows only the label.
			if (lastError != null)
			{
                msg = "服务器处理请求时发生错误，请联系管理员。";
                msg += "(日志:UIPLog.log)";
                if(lastError is OutOfMemoryException)
                {
                    msg = catchOutOfMemoryException(lastError);
                    
                }
			}

            msg = HttpInterceptor.HtmlEncode(msg);
            msg = "错误信息:" + msg + "\r\n";
            // A user without a non-blank UserID counts as anonymous, so the user and data-source
            // divs are left empty.
            if (user != null && !string.IsNullOrWhiteSpace(user.UserID))
            {
                username = user.UserName;
                dsname = user.DataSource; 
            }
            //去掉字符串中的 "C:" 等类似字符串
            if(msg.Contains(":")){
                // The pattern removes any letter c–z followed by a colon, so "see D:\logs" becomes
                // "see \logs". Letters a and b, digits and Chinese characters before a colon are
                // kept, so the label's own colon survives.
                msg = Regex.Replace(msg, @"([c-zC-Z](:))", "");
            }

            CurError.InnerHtml = msg;
			curtime = DateTime.Now.ToString();
			CurTime.InnerHtml = "时间:" + curtime;
            if (!string.IsNullOrEmpty(username))
            {
                CurUserName.InnerHtml = "用户:" + username;
            }
            if (!string.IsNullOrEmpty(dsname))
            {
                CurDsName.InnerHtml += "账套:" + dsname + "\r\n";
            }
            #endregion
            // Clears the recorded exception so later stages of the same request no longer see it.
            base.Server.ClearError();
		}


        private string catchOutOfMemoryException(Exception ex)
        {
            return "服务器没有足够的内存，请通知管理员重启服务器。";
        }
	}
}
