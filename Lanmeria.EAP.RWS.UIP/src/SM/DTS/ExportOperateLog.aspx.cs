/*
 * Shows the outcome of an Excel export as a list of per-operation log entries and lets the user
 * download the export file. Page_PreLoad builds the panel and buttons. Page_Load reads a session
 * id from the query string, or falls back to the current user's session, and uses it to read the
 * cached log list and export file name under "exportData_" plus that id; it renders one LogInfo
 * per entry and keeps the file path and sid in ViewState. OnLoadComplete uses that ViewState to
 * register a beforeunload script that calls DeleteFileName on the Ajax proxy. The download
 * button's Ajax call stores the file path in the cache under a fresh GUID and returns only the
 * GUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.IO;
using Ufida.T.EAP.DTS.DTO;
using Ufida.T.EAP.DataStruct.Context;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Cache.Interface;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System.Collections;
using Ufida.T.EAP.Utils.Security;
using Lanmeria.EAP.RWS.Base;
using Ufida.T.BAP.Base;
using System.Linq.Expressions;
using Ufida.T.BAP.Web.Manager;
using Lanmeria.EAP.RWS.Base.Attributes;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;

namespace Lanmeria.EAP.RWS.UIP.SM.DTS {
    /// <summary>
    /// 导出excel过程发现失败时，弹出失败信息供用户下载。
    /// </summary>
	[AjaxPro.AjaxNamespace("DTS_ExportOperateLog")]
	public class ExportOperateLog : BasePage {
        /// <summary>
        /// 失败日志Panel的控件
        /// </summary>
        readonly Panel PanelLog = new Panel { ID = "PanelLog", MustRenderHtml = true };
        /// <summary>
        /// 导出失败的日志文件下载按钮
        /// </summary>
        readonly Button ButtDownFile = new Button { ID = "ButtDownFile", Width = new Unit("70"), CssClass = "btn_normal" };
        /// <summary>
        /// 导出失败的日志文件夹下载按钮
        /// </summary>
        readonly Button BtnLog = new Button { ID = "BtnLog",CssClass="btn_normal",Width=new Unit("90"), OnClientClick = "MoreLog();return false;" };
        /// <summary>
        /// 关闭按钮
        /// </summary>
        readonly Button BtnClose = new Button { ID = "BtnClose",CssClass="btn_normal" };

		// 缓存“导出数据”
		private const string _cacheDataKey = "exportData";
		/// <summary>
		/// PanelLog gets a fixed 320px height with scrolling here, because Page_Load later adds one
		/// control per cached log entry and the list can be long.
		/// </summary>
		protected override void Page_PreLoad() {
            this.PanelLog.AddStyle("height: 320px; overflow: auto;");
            this.AddControls(this.PanelLog);

            this.ButtDownFile.Text = GetGlobalResourceObject("Account", "Account1164") as string;
            this.AddControls(this.ButtDownFile);

            this.BtnLog.Text = GetGlobalResourceObject("Account", "Account1165") as string;
            this.AddControls(this.BtnLog);
            
            this.BtnClose.Text = GetGlobalResourceObject("Common", "CommonClose") as string;
            this.AddControls(this.BtnClose);
		}

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            // Adds two ReplaceTextResult entries to the load context, each pairing an Id of the
            // form Resources.Account.<key> with that key's global resource text, before the base
            // class finishes the context.
            context.AddResults(new ReplaceTextResult { Id = "Resources.Account.Account1162", Text = GetGlobalResourceObject("Account", "Account1162") });
            context.AddResults(new ReplaceTextResult { Id = "Resources.Account.Account1163", Text = GetGlobalResourceObject("Account", "Account1163") });
           
            base.Page_LoadComplete(context);
        }

		protected void Page_Load(object sender, EventArgs e) {
            // Expires = -1 marks the response as already expired, so browsers do not reuse a
            // cached copy of this per-export page.
            Response.Expires = -1;
            string needlog = Request.QueryString["needlog"];
            string sid = Request.QueryString["sid"];
            // Appending string.Empty turns a missing needlog into "" so ToLower cannot throw; the
            // log button is hidden only when needlog is "false" in any letter case, so
            // needlog=FALSE hides it while an absent needlog or needlog=0 shows it.
            if ((needlog + string.Empty).ToLower() != "false") {
				BtnLog.Visible = true;
			} else {
				BtnLog.Visible = false;
            }
            // Close hides the modal dialog through frameElement, the frame element that hosts this
            // page; return false stops a postback.
            BtnClose.Attributes["onclick"] = "frameElement.modalDialog.modal('hide');return false;";
            //判断sessionID是否为空
            if (string.IsNullOrWhiteSpace(sid))
            {
                // Without a sid in the query, the current user's session id becomes part of every
                // cache key used below.
                sid = TPContext.Current.User.SessionID.ToString();
            }
			// A missing entry or a value that is not an IList gives null, and then no log entries
			// are rendered; each element is cast to OperateLogs.
			IList operateLogList = GetCache(GetCacheKey(sid), "OperateLogs",false) as IList;
			if (operateLogList != null) {
				for (int i = 0; i < operateLogList.Count; i++) {
					OperateLogs operateInfo = (OperateLogs)operateLogList[i];
					//为了動態控件的ID屬性不會反復為null，需要在控件實例化後，把ID給賦值
					LogInfo log = new LogInfo { ID = "LogInfo_" + i };

					//AjaxPro在控制层不支持属性为非public方法
					Type t = log.GetType();
					// Reflection with NonPublic flags reaches LogInfo properties that have
					// non-public setters. OperateDateTime is turned into text with ToString, and
					// OperateType is set to Export for every entry.
					t.GetProperty("VoucherName", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).SetValue(log, operateInfo.VoucherName, null);
					t.GetProperty("Title", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).SetValue(log, operateInfo.Title, null);
					t.GetProperty("DateTime", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).SetValue(log, operateInfo.OperateDateTime.ToString(), null);
					t.GetProperty("SucceedCount", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).SetValue(log, operateInfo.SucceedCount, null);
					t.GetProperty("FailCount", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).SetValue(log, operateInfo.FailCount, null);
					t.GetProperty("OperateType", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).SetValue(log, OperateTypeEnum.Export, null);

					// Entries keep list order, with ids LogInfo_0, LogInfo_1 and so on.
					PanelLog.Controls.Add(log);
				}
			}
            // The log list is removed from the cache once it has been read, so reloading the page
            // shows no entries.
            RemoveCache(GetCacheKey(sid), "OperateLogs",false);
            string fileName = Request.MapPath("~") + "\\Templates\\"+ResourceHelper.GetResourceValue("Account", "Account1148")+".zip";
            // The cached ExportFileName is joined under the site's Templates folder. ViewState
            // then keeps the full path and the sid for OnLoadComplete and the later Ajax download.
            fileName = GetCache(GetCacheKey(sid), "ExportFileName",false) as string;
            if (!string.IsNullOrEmpty(fileName)) {
                fileName = Request.MapPath("~") + "\\Templates\\" + fileName;
                this.ViewState.Add("ExportFileName", fileName);
                this.ViewState.Add("sid", sid);
                RemoveCache(GetCacheKey(sid), "FileName",false);
            }
            // When no name was cached, fileName is null and File.Exists(null) returns false, so
            // the download button is disabled.
            ButtDownFile.Enabled = File.Exists(fileName);
        }
        /// <summary>
        /// Every cache read and removal on this page goes through this key; for example, sid "abc"
        /// gives "exportData_abc".
        /// </summary>
        public  string GetCacheKey(string sid) {
            return "exportData_" + sid;
        }

        /// <summary>
        /// Ajax entry point that runs the protected overload inside ProcessPostData, which supplies
        /// the PageLoadContext.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public PageLoadContext ButtDownFile_Click() {
            return ProcessPostData(ctx => {
                ButtDownFile_Click(ctx);
            });
        }

        protected PageLoadContext ButtDownFile_Click(PageLoadContext ctx) {
            // Code "999" with the no-file message is the default reply. DownFile replaces it only
            // when it finds the file.
            ctx.Code = "999";
            ctx.Data = "没有任何文件可以导出！";
            // This path is used when ViewState carries no export file name: a zip named by an
            // Account resource inside Templates.
            string fileName = Request.MapPath("~") + "\\Templates\\"+ ResourceHelper.GetResourceValue("Account", "Account1148") + ".zip"; ;
            if (ViewState["ExportFileName"] != null) {
                fileName = ViewState["ExportFileName"].ToString();
            }
            return DownFile(fileName, ctx);
        }

		/// <summary>
		/// Hands the file over indirectly. The path is cached under "ExportOperateLog" plus a GUID
		/// at web-session level for 20 minutes, and ctx.Data returns only the GUID, with Code "0".
		/// </summary>
		private PageLoadContext DownFile(string fileName, PageLoadContext ctx) {
            // A path whose directory differs from the Templates folder, compared ordinally and
            // case-sensitively, is swapped for the default Templates zip. For example,
            // ...\Templates\a.zip is kept, while ...\Other\a.zip becomes the default zip.
            string fName1 = Path.GetDirectoryName(fileName);
            string fName2 = Path.Combine(Request.MapPath("~"), "Templates",ResourceHelper.GetResourceValue("Account","Account1148")+".zip");
            string fName3 = Path.GetDirectoryName(fName2);

            if (!string.Equals(fName1, fName3))
            {
                fileName = fName2;
            }
            RequestChecker.GetCleanFileName(fileName);
            if (fileName != null && File.Exists(fileName)) {
                ICacheService cache = ServiceFactory.getService<ICacheService>();
                //放在库存里面，让页面可以访问
                string key = Guid.NewGuid().ToString("N");
                // The "N" format gives 32 hex digits without hyphens.
                cache.SetCache("ExportOperateLog" + key,
                    fileName,
                    Ufida.T.EAP.VCache.CacheLevel.WebSession,
                    Ufida.T.EAP.Cache.Interface.DataType.String,
                    DateTime.Now.AddMinutes(20));
                ctx.Code = "0";
                ctx.Data = key;
            }
            return ctx;
		}

        protected override void OnLoadComplete(EventArgs e)
        {
            // The script work runs only when Page_Load stored ExportFileName in ViewState; sid was
            // stored together with it.
            if (ViewState["ExportFileName"] != null) {
                string fileName = ViewState["ExportFileName"].ToString();
                string sid = ViewState["sid"].ToString();

                // Each backslash is doubled so the path survives inside the single-quoted
                // JavaScript string; C:\a\b.zip becomes C:\\a\\b.zip in the script.
                fileName = fileName.Replace(@"\", @"\\");
                // Registering the type creates the DTS_ExportOperateLog client proxy that the
                // beforeunload script calls.
                AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(ExportOperateLog));
                StringBuilder clientScriptBuilder = new StringBuilder();
                //DTS_ExportOperateLog是本页面的类名，为窗口绑上onbeforeunload事件，执行DeleteFileName方法
                clientScriptBuilder.Append("window.onbeforeunload = function() {");
                clientScriptBuilder.Append("DTS_ExportOperateLog.DeleteFileName('" + fileName + "'");
                clientScriptBuilder.Append(")");
                clientScriptBuilder.Append("}");
                //把onbeforeunload事件代码添加到页面图
                Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "DeleteExportFileName", clientScriptBuilder.ToString(), true);
                //判断sessionID是否为空
                if (string.IsNullOrWhiteSpace(sid))
                {
                    sid = TPContext.Current.User.SessionID.ToString();
                }
                // A non-empty cached "ExportDataExceptionRes" value is emitted as a script block.
                // This overload adds no script tags, so the cached text must carry its own.
                object clinetScriptCache = GetCache(GetCacheKey(sid), "ExportDataExceptionRes", false);
                if (clinetScriptCache != null && !string.IsNullOrEmpty(clinetScriptCache.ToString())) {
                    ClientScript.RegisterClientScriptBlock(this.GetType(), "clientScript", clinetScriptCache.ToString());
                }
            }
            base.OnLoadComplete(e);
        }
        //页面关闭时删除本次导出的文件，操作的目录为相对目录
        [AjaxPro.AjaxMethod]
        public void DeleteFileName(string fileName) {
            // A name without a colon is treated as relative to Templates. A name with a colon,
            // such as the full drive path that OnLoadComplete hands to the client, is used as
            // given.
            fileName = RequestChecker.GetCleanFileName(fileName);
            string fName = fileName;
            if (!string.IsNullOrWhiteSpace(fileName) && !fileName.Contains(":"))
            {
                fName = (Server.MapPath("~") + "\\Templates\\" + fileName);
            }
            // A blank name ends the call without deleting anything.
            if (string.IsNullOrWhiteSpace(fName)) {
                return;
            }
            // Both paths are made absolute, and the Templates directory gets a trailing separator.
            // The prefix test therefore rejects sibling folders such as Templates2, and ".."
            // segments that resolve outside the folder, so files are deleted only inside
            // Templates.
            string templatesDir = Path.GetFullPath(Path.Combine(Server.MapPath("~"), "Templates"))
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            fName = Path.GetFullPath(fName);
            if (!fName.StartsWith(templatesDir, StringComparison.OrdinalIgnoreCase)) {
                return;
            }
            // A missing file is not treated as an error.
            if (File.Exists(fName)) {
                File.Delete(fName);
            }
        }
	}
}
