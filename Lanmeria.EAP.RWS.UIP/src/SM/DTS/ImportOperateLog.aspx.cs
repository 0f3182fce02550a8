/*
 * Shows the results of a data import in a dialog. Page_Load reads the import's cached logs, adds
 * one LogInfo block per log to a scrolling panel and totals their failures. The Close button's
 * script hands that total back as the dialog's return value. When the cache also names a generated
 * file under Templates, the path is kept in ViewState, and OnLoadComplete registers an unload
 * script that posts it to DeleteFileName. DeleteFileName removes the file only after checking it
 * against the cache and the Templates folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.UI;
using AjaxPro;

using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.State;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web.UI.DataAccess;
using Lanmeria.EAP.TSystem.Web.UI.Layouts;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.DTS.DTO;
using Ufida.T.EAP.Utils.Security;

namespace Lanmeria.EAP.RWS.UIP.SM.DTS
{
    [AjaxNamespace("DTS_ImportOperateLog")]
    public class ImportOperateLog : BasePage
    {
        private readonly Panel PanelLog = new Panel { ID = "PanelLog", ScrollBars = ScrollBars.Auto };

        private readonly Button BtnDownLog = new Button
        {
            ID = "BtnDownLog",
            CssClass = "btn_normal big",
            Width = new Unit("120")
        };

        private readonly Button BtnLog = new Button { ID = "BtnLog", CssClass = "btn_normal big", Width = new Unit("90"), OnClientClick = "MoreLog();return false;" };

        private readonly Button BtnClose = new Button { ID = "BtnClose", CssClass = "btn_normal big" };

        /// <summary>
        /// Cache entry shared by Page_Load, GetFileName and DeleteFileName; the log list is read
        /// from its "OperateLogs" field and the generated file name from its "FileName" field.
        /// </summary>
        private const string cacheKey = "importlogs";
        /// <summary>
        /// The panel is capped at 320 pixels high so long log lists scroll, and each button takes
        /// its caption from the global resources.
        /// </summary>
        protected override void Page_PreLoad()
        {
            PanelLog.AddStyle("height: 320px;");//height: 320px;
            AddControls(PanelLog);


            BtnDownLog.Text = this.GetGlobalResourceObject("Account", "Account1180") as string;
            BtnDownLog.AddStyle("font-size:12px;");
            AddControls(BtnDownLog);

            BtnLog.Text = this.GetGlobalResourceObject("Account","Account1181") as string;
            BtnLog.AddStyle("font-size:12px;");
            AddControls(BtnLog);

            BtnClose.Text = this.GetGlobalResourceObject("Common","CommonClose") as string;
            BtnClose.AddStyle("font-size:12px;");
            AddControls(BtnClose);
        }
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult { Id = "Resources.Account.Account1162", Text = GetGlobalResourceObject("Account", "Account1162") });
            context.AddResults(new ReplaceTextResult { Id = "Resources.Account.Account1179", Text = GetGlobalResourceObject("Account", "Account1179") });
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // A negative expiry makes the response expire at once, so reopening the dialog fetches
            // the current logs instead of a cached copy.
            Response.Expires = -1;
            // Appending an empty string turns a missing parameter into "", so BtnLog is hidden
            // only when needlog is "false" in any letter case; an absent or other value shows it.
            if((Request.QueryString["needlog"]+string.Empty).ToLower() != "false")
            {
                BtnLog.Visible = true;
            }
            else
            {
                BtnLog.Visible = false;
            }
            int fail = 0;
            // When the cache holds no list, the panel stays empty and fail stays 0.
            var importLogs = GetCache(cacheKey, "OperateLogs", false) as IList;
            if (importLogs != null)
            {
                foreach (OperateLogs operateLog in importLogs)
                {
                    // Properties are set by name through reflection; if a name is not found,
                    // GetProperty returns null and the SetValue call throws.
                    var info = new LogInfo();
                    var type = info.GetType();
                    type.GetProperty("VoucherName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).SetValue(info, operateLog.VoucherName, null);
                    type.GetProperty("Title", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).SetValue(info, operateLog.Title, null);
                    type.GetProperty("DateTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).SetValue(info, operateLog.OperateDateTime.ToString(), null);
                    type.GetProperty("SucceedCount", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).SetValue(info, operateLog.SucceedCount, null);
                    type.GetProperty("FailCount", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).SetValue(info, operateLog.FailCount, null);
                    // Failures are summed over all logs, e.g. two logs with 3 and 0 failures give
                    // 3.
                    fail += operateLog.FailCount;
                    // Every entry here is marked as an import, which selects LogInfo's import
                    // captions.
                    type.GetProperty("OperateType", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).SetValue(info, OperateTypeEnum.IMPORT, null);
                    PanelLog.Controls.Add(info);
                }
            }
            // Stores the failure total as returnValue and hides the hosting modal; with the
            // example above returnValue becomes '3'. Returning false keeps the button from posting
            // back.
            BtnClose.Attributes["onclick"] ="returnValue = '"+fail.ToString()+"';frameElement.modalDialog.modal('hide');return false;";
             

            // The default download is a zip under Templates named by a resource; a non-blank
            // cached file name replaces it.
            string filePath = Request.MapPath("~") + "\\Templates\\" + ResourceHelper.GetResourceValue("Account", "Account1178") + ".zip";
            string fileName = string.Empty;
            object objFileName = GetCache(cacheKey, "FileName", false);
            fileName = objFileName != null ? objFileName.ToString() : string.Empty;
            if (fileName != null && !string.IsNullOrWhiteSpace(fileName))
            {
                filePath = Request.MapPath("~") + "\\Templates\\" + fileName;                
                // Only a cached name is stored, so OnLoadComplete registers the delete script for
                // generated files and never for the default zip.
                this.ViewState.Add("FileName", filePath);
            }
            // Download is offered only when the chosen file exists on disk.
            BtnDownLog.Enabled = System.IO.File.Exists(filePath);
        }

        /// <summary>
        /// Resolves the same path as Page_Load without touching ViewState: Templates plus the
        /// cached name, or the default zip when the cache has no non-blank name.
        /// </summary>
        public string GetFileName()
        {
            string filePath = Request.MapPath("~") + "\\Templates\\" + ResourceHelper.GetResourceValue("Account", "Account1178") + ".zip";
            string fileName = string.Empty;
            object objFileName = GetCache(cacheKey, "FileName", false);
            fileName = objFileName != null? objFileName.ToString():string.Empty;
            if(fileName != null && !string.IsNullOrWhiteSpace(fileName))
            {
                filePath = Request.MapPath("~") + "\\Templates\\" + fileName;                
                return filePath;
            }
            return filePath;
        }

        protected override void OnLoadComplete(EventArgs e)
        { 
            if(this.ViewState["FileName"] != null)
            {
                string filePath = this.ViewState["FileName"].ToString();
                // Backslashes are doubled so the path survives inside a single-quoted JavaScript
                // string, e.g. C:\site\Templates\a.zip becomes C:\\site\\Templates\\a.zip.
                filePath = filePath.Replace("\\", "\\\\");
                // Registering the type with AjaxPro emits the DTS_ImportOperateLog client proxy
                // that the unload handler calls.
                Utility_RWS.RegisterTypeForAjax(typeof(ImportOperateLog));
                StringBuilder webControlsActiveEventHandle = new StringBuilder();
                webControlsActiveEventHandle.Append("window.onbeforeunload = function() {");
                // The full server path is sent back on unload. DeleteFileName cleans it and checks
                // that it is the cached file under Templates before deleting.
                webControlsActiveEventHandle.Append("DTS_ImportOperateLog.DeleteFileName('" + filePath + "'");
                webControlsActiveEventHandle.Append(")");
                webControlsActiveEventHandle.Append("}");
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "DeleteImportFileName",  webControlsActiveEventHandle.ToString(), true);
            }            
            base.OnLoadComplete(e);
        }

        [AjaxMethod]
        public void DeleteFileName(string fileName)
        {
            fileName = RequestChecker.GetCleanFileName(fileName);
            string filepath = fileName;
            // A name without a colon is treated as relative and placed under Templates; a name
            // with a colon, such as the full drive path sent by the unload script, is used as
            // given.
            if(!string.IsNullOrWhiteSpace(fileName) && !fileName.Contains(":"))
            {
                filepath = Server.MapPath("~") + "\\Templates\\" + fileName;
            }                       
            // Only the file that this session's import cached is deleted, and only under Templates
            // when it exists. Unload can fire more than once, and a repeat call is then a no-op.
            if (IsInTemplatesFolder(filepath) && System.IO.File.Exists(filepath) && fileName == RequestChecker.GetCleanFileName(Convert.ToString(GetCache(cacheKey, "FileName", false))))
            {
                System.IO.File.Delete(filepath);
            }
        }

        /// <summary>
        /// GetFullPath collapses segments such as "..", so Templates\..\web.config resolves outside
        /// the folder and fails the prefix test. The trailing separator on the base keeps a sibling
        /// such as TemplatesOld from matching, and the case-insensitive comparison suits Windows
        /// paths. A blank path, or one GetFullPath rejects, gives false.
        /// </summary>
        private bool IsInTemplatesFolder(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }
            try
            {
                string baseDir = Path.GetFullPath(Server.MapPath("~") + "\\Templates\\");
                string fullPath = Path.GetFullPath(path);
                return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

    }
}
