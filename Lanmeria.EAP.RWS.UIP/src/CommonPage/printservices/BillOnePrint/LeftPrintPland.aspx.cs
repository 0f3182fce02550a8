/*
 * Serves a panel for managing print templates. Each page load renders a toolbar and passes the
 * voucher name, the directory title and the print type to client script. It then runs the template
 * actions named in the request: set default, delete, import, or cancel default. Failed actions
 * usually reach the browser as a script variable rather than as an exception. Client script then
 * calls the Ajax methods registered under the LeftPrintPland namespace: LoadTreeNodes builds the
 * template tree for each print directory, and GetDescribe reads the print wizard description kept
 * in session.
 */
namespace Lanmeria.EAP.RWS.UIP.CommonPage.printservices.BillOnePrint
{
    using AjaxPro;
    using Lanmeria.EAP.RWS.Base.Abstractions;
    using Lanmeria.EAP.RWS.Base.Contexts;
    using Lanmeria.EAP.RWS.Base.Results;
    using Lanmeria.EAP.RWS.UIP.CommonPage.printservices.Billprint.PrintDataHelper;
    using Ufida.T.BAP.Web.Base;
    using Ufida.T.BAP.Web.ClientComponent;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.Aop.Handler;
    using Ufida.T.EAP.Contract.PrintDTO;
    using Ufida.T.EAP.Data;
    using Ufida.T.EAP.DataStruct.Context;
    using Ufida.T.EAP.ErrorInfo;
    using Ufida.T.EAP.Print.Controller;
    using Ufida.T.EAP.Print.DTO;
    using Ufida.T.EAP.Print.Interface;
    using Ufida.T.EAP.Voucher.Util;
    using Ufida.T.SM.CommonInterface;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Web;

    [AjaxNamespace("LeftPrintPland")]
    public class LeftPrintPland : PageAspx
    {

        protected override void Page_PreLoad()
        {

        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Replaces the page elements "_clsid" and "_codebase" with the current values of the
            // public fields of the same names, then lets the base class finish the load.
            context.AddResults(new ReplaceTextResult { Id = "_clsid", Text = _clsid });
            context.AddResults(new ReplaceTextResult { Id = "_codebase", Text = _codebase });
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Because of the `as` cast, this field is null when the factory returns something that is
        /// not an IPrintService. The direct cast on the next line throws in that case instead.
        /// </summary>
        private IPrintService printService = ServiceFactory.getService() as IPrintService;
        private IOperationLogService oprtLog = (IOperationLogService)ServiceFactory.getService();

        /// <summary>
        /// Filled from the "printclass" request parameter on every load. It is passed only to the
        /// set-default and cancel-default calls driven by "action".
        /// </summary>
        private string _printClass = string.Empty;
        public string _clsid;
        public string _codebase;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Registers this page and AjaxPrintHelp so their [AjaxMethod] members can be called
            // from script.
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(LeftPrintPland));
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(AjaxPrintHelp));
            string actionPara = Request.Params["action"];
            string templateId = Request.Params["templateid"];
            string actionPara2 = Request.Params["action2"];
            string templateId2 = Request.Params["templateid2"];
            _printClass = Request.Params["printclass"];
            string sys = string.Empty;
            sys = Request.Params["sys"];
            // JavaScriptStringEncode escapes quotes and line breaks, so the request value stays
            // inside the single-quoted script literal. The same pattern is used for every script
            // variable below.
            this.ClientScript.RegisterClientScriptBlock(this.GetType(), "issys", "var issys='" + HttpUtility.JavaScriptStringEncode(sys) + "';", true);

            InitImageToolbar();

            string voucherName = Request.QueryString["vouchername"];
            this.ClientScript.RegisterClientScriptBlock(this.GetType(), "__voucherName", "var _voucherName='" + HttpUtility.JavaScriptStringEncode(voucherName) + "';", true);
            UFTable dirsTable;
            if (voucherName != null && voucherName != string.Empty)
            {
                // The voucher name arrives URL-encoded in the query string and is decoded before
                // the lookup.
                dirsTable = printService.GetDirs(Server.UrlDecode(voucherName));
            }
            else
            {
                dirsTable = printService.GetDirs();
            }
            // If the named voucher has no directories, or none was named, the full directory list
            // is used, so the title below can still be read from some row.
            if (dirsTable.Count == 0)
            {
                dirsTable = printService.GetDirs();
            }
            // Only the first directory row supplies the title shown to the client.
            string voucherTitle = (dirsTable.getDTO(new PrintDirDTO(), 0, 2) as PrintDirDTO).Title;
            this.ClientScript.RegisterClientScriptBlock(this.GetType(), "__voucherTitle", "var _voucherTitle='" + HttpUtility.JavaScriptStringEncode(voucherTitle) + "';", true);

            int reportType = PrintDirType;
            this.ClientScript.RegisterClientScriptBlock(this.GetType(), "__reportType", "var _reportType='" + reportType.ToString() + "';", true);
            UserInfo ui = TPContext.Current.User as UserInfo;
            // The "action2" set-default call runs before "action" is examined and is not inside a
            // try block. A failure here therefore ends the request with an exception, not with
            // __actionerr. It also passes an empty print class, whereas the "action" branch below
            // passes _printClass.
            if ("setDefault".Equals(actionPara2, StringComparison.CurrentCultureIgnoreCase))
            {
                printService.SetDefaultTemplate(templateId2, ui.UserID, voucherName, string.Empty);
            }
            if ("delete".Equals(actionPara, StringComparison.CurrentCultureIgnoreCase))
            {
                // Delete failures are only written to trace output. The default-template steps
                // below still run afterwards.
                DeleteTemplate(templateId, voucherName);
                // After a deletion, a new default may be chosen from two parameters. First comes
                // newSysTemplateId, then templateid2. When both are present, the later call runs
                // last.
                if (Request.QueryString["newSysTemplateId"] != null)
                {
                    try
                    {
                        printService.SetDefaultTemplate(Request.QueryString["newSysTemplateId"].ToString(), ui.UserID, voucherName, string.Empty);
                    }
                    catch (Exception ex)
                    {
                        // Publishes the failure message as the script variable __actionerr, where
                        // client script can show it. The same key is reused by every failing
                        // branch in this request.
                        this.ClientScript.RegisterClientScriptBlock(this.GetType(), "__actionerr", "var __actionerr='" + HttpUtility.JavaScriptStringEncode(ex.Message) + "';", true);
                    }
                }
                // Appending string.Empty turns null into "", so this accepts only a non-empty
                // templateid2.
                if (templateId2 != null && templateId2 + string.Empty != string.Empty)
                {
                    try
                    {
                        printService.SetDefaultTemplate(templateId2, ui.UserID, voucherName, string.Empty);
                    }
                    catch (Exception ex)
                    {
                        this.ClientScript.RegisterClientScriptBlock(this.GetType(), "__actionerr", "var __actionerr='" + HttpUtility.JavaScriptStringEncode(ex.Message) + "';", true);
                    }
                }
                // Each action branch returns at once, so only one of delete, set default/import,
                // or cancel default runs per request.
                return;
            }
            // "importcll" is handled exactly like "setDefault": the given template becomes the
            // user's default for this voucher.
            if ("setDefault".Equals(actionPara, StringComparison.CurrentCultureIgnoreCase) || "importcll".Equals(actionPara, StringComparison.CurrentCultureIgnoreCase))
            {
                try
                {
                    printService.SetDefaultTemplate(templateId, ui.UserID, voucherName, _printClass);
                }
                catch (Exception ex)
                {
                    this.ClientScript.RegisterClientScriptBlock(this.GetType(), "__actionerr", "var __actionerr='" + HttpUtility.JavaScriptStringEncode(ex.Message) + "';", true);
                }
                return;
            }
            if ("cancelDefault".Equals(actionPara, StringComparison.CurrentCultureIgnoreCase))
            {
                try
                {
                    printService.CancelDefaultTemplate(templateId, ui.UserID, voucherName, _printClass);
                }
                catch (Exception ex)
                {
                    this.ClientScript.RegisterClientScriptBlock(this.GetType(), "__actionerr", "var __actionerr='" + HttpUtility.JavaScriptStringEncode(ex.Message) + "';", true);
                }
                return;
            }
        }

        /// <summary>
        /// Builds the toolbar rendered into the "imageToolbarContainer" element. Clicks go to the
        /// client function LeftDesignToolbarClick. Items appear in the order they are added.
        /// </summary>
        private void InitImageToolbar()
        {
            ImageToolbar imgBar = new ImageToolbar(new PageClientComponentContainer(this))
            {
                ClickEvent = "LeftDesignToolbarClick",
                ImageUrl = "images/tree-toolbar.png",
                RenderTo = "imageToolbarContainer"
            };

            ImageToolbarItem newItem = new ImageToolbarItem("新增", "rtNew", true);
            ImageToolbarItem saveItem = new ImageToolbarItem("保存", "rtSave", true);
            ImageToolbarItem saveAsItem = new ImageToolbarItem("另存", "rtSaveAs", true);
            ImageToolbarItem setDefaultItem = new ImageToolbarItem("设为默认", "rtSetDefault", true);
            ImageToolbarItem cancelDefaultItem = new ImageToolbarItem("取消默认", "rtCancelDefault", true);
            // Rename and delete labels come from the "Common" global resources. The other labels
            // are literal strings.
            ImageToolbarItem rename = new ImageToolbarItem(GetGlobalResourceObject("Common", "CommonRename").ToString(), "rtRename", true);//"重命名"
            ImageToolbarItem deletItem = new ImageToolbarItem(GetGlobalResourceObject("Common", "CommonDelete").ToString(), "rtDelete", true);//"删除"
            ImageToolbarItem inputItem = new ImageToolbarItem("导入模板", "rtInput", true);
            ImageToolbarItem outputItem = new ImageToolbarItem("导出模板", "rtOutput", true);
            ImageToolbarItem selectItem = new ImageToolbarItem("选择模版", "rtSelect", true);
            ImageToolbarItem previewItem = new ImageToolbarItem("预览", "rtPrintpreview", true);
            // The SQL-script export item is created with false as its third argument. It is made
            // visible only in system setup.
            ImageToolbarItem outputItemSql = new ImageToolbarItem("导出SQL脚本", "rtOutputTemSql", false);
            // The preview item is hidden and is also never added to the toolbar.
            previewItem.Visible = false;
            // In system setup mode (query "sys" equal to "1"), importing and selecting templates
            // are hidden, and SQL export is shown.
            if(IsSystemSetup)
            {
                inputItem.Visible = false;
                selectItem.Visible = false;
                outputItemSql.Visible = true;
            }
            imgBar.Items.Add(newItem);
            imgBar.Items.Add(saveItem);
            imgBar.Items.Add(saveAsItem);
            imgBar.Items.Add(setDefaultItem);
            imgBar.Items.Add(cancelDefaultItem);
            imgBar.Items.Add(rename);
            imgBar.Items.Add(deletItem);
            imgBar.Items.Add(inputItem);
            imgBar.Items.Add(outputItem);
            imgBar.Items.Add(selectItem);
            imgBar.Items.Add(outputItemSql);
            imgBar.Render();
        }

        private int PrintDirType
        {
            get
            {
                // Both "report" and "1" select the report directory type. Any other value,
                // including a missing one, gives Voucher.
                if (Request.QueryString["type"] == "report" || Request.QueryString["type"] == "1")
                    return (int)PrintType.Report;
                else
                    return (int)PrintType.Voucher;
            }
        }

        private bool IsSystemSetup
        {
            get
            {
                return Request.QueryString["sys"] == "1";
            }
        }

        /// <summary>
        /// Swallows any deletion error after tracing its message and stack trace. The caller cannot
        /// tell whether the template was removed.
        /// </summary>
        private void DeleteTemplate(string id, string vchName)
        {
            try
            {
                printService.DeleteTemplate(id, vchName);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
            }
        }
        /// <summary>
        /// Returns one flat list of leaf nodes covering all templates of every matching directory.
        /// Default templates are moved to the front. Inserting at index 0 reverses their relative
        /// order: with templates A (default), B, C (default), the list becomes C, A, B. When issys
        /// is "1", only system (backup) templates are included.
        /// </summary>
        [AjaxMethod]
        public List<TreeNodeInfo> LoadTreeNodes(string voucherName, string actionPara, string issys, string selectTemplateid, string printType)
        {
            IPrintService printService = (IPrintService)ServiceFactory.getService();
            UFTable dirsTable = null;
            // Null and empty voucher names both load every directory.
            if (voucherName == null || voucherName + string.Empty == string.Empty)
                dirsTable = printService.GetDirs();
            else
            {
                dirsTable = printService.GetDirs(Server.UrlDecode(voucherName));
            }
            List<TreeNodeInfo> dirList = new List<TreeNodeInfo>();
            if (dirsTable != null)
            {
                UserInfo ui = TPContext.Current.User as UserInfo;

                for (int j = 0; j < dirsTable.Count; j++)
                {
                    PrintDirDTO dirDTO = dirsTable.getDTO(new PrintDirDTO(), j, 2) as PrintDirDTO;
                    // On "saveas", when the voucher has exactly one selected user template, the
                    // first non-backup template in this directory is promoted with
                    // SetDefaultTemplateChangeSys, and the loop stops. IsExistedUserTemplate
                    // queries the service again on each pass of this loop. The IsDefault values
                    // set here change only these DTOs; the tree is built from the list fetched
                    // again below.
                    foreach (PrintTemplateDTO printTemplateDTO in printService.GetSelectTemplateList(dirDTO.Name, " and IsNewPrint=1 ", ui.UserID, printType))
                    {
                        //另存时处理用户与系统模板同时默认的问题
                        if (IsExistedUserTemplate(voucherName) == 1 && !string.IsNullOrEmpty(actionPara) && actionPara.ToLower() == "saveas")
                        {
                            if (!printTemplateDTO.IsBackup)
                            {
                                printService.SetDefaultTemplateChangeSys(printTemplateDTO.ID.ToString());
                                printTemplateDTO.IsDefault = true;
                                break;
                            }
                            else
                                printTemplateDTO.IsDefault = false;
                        }
                    }
                        string sqlWhere = " and IsNewPrint=1";
                    IList<PrintTemplateDTO> printTemplateList = null;
                    // Label printing narrows the query to templateType 3 and uses the label list
                    // call, which also takes the directory ID.
                    if (printType == "VoucherLabelPrint")
                    {
                        sqlWhere += " and templateType=3";
                        printTemplateList = printService.GetLableTemplateList(dirDTO.Name, sqlWhere, dirDTO.ID.ToString(), ui.UserID);
                    }
                    else
                        printTemplateList = printService.GetSelectTemplateList(dirDTO.Name, sqlWhere, ui.UserID, printType);
                    foreach (PrintTemplateDTO printTemplateDTO in printTemplateList)
                    {
                        // Templates not marked IsSelect never become nodes.
                        if (printTemplateDTO.IsSelect)
                        {
                            TreeNodeInfo node = new TreeNodeInfo();
                            // A default template gets "default_backupnode" if it is a system
                            // backup and "default_usernode" otherwise. These values overwrite the
                            // generic "defaultnode" set first.
                            if (printTemplateDTO.IsDefault)
                            {
                                node.Attributes["Category"] = "defaultnode";
                                node.ImageUrl = "../img/tvDefault.gif";
                                if (printTemplateDTO.IsBackup)
                                {
                                    node.Attributes["Category"] = "default_backupnode";
                                    node.ImageUrl = "../img/tvSysDefault.gif";
                                }
                                else
                                {
                                    node.Attributes["Category"] = "default_usernode";
                                    // User templates whose Target is not TempSource use the "_mb"
                                    // icon variant. For example, a non-default one gets
                                    // tvUser_mb.gif instead of tvUser.gif.
                                    node.ImageUrl = "../img/" + string.Format("tvUserDefault{0}.gif", (printTemplateDTO.Target == PrintTemplateSource.TempSource ? string.Empty : "_mb"));
                                }
                            }
                            else if (printTemplateDTO.IsBackup)
                            {
                                node.Attributes["Category"] = "backupnode";
                                node.ImageUrl = "../img/tvSys.gif";
                            }
                            else
                            {
                                node.Attributes["Category"] = "node";
                                node.ImageUrl = "../img/" + string.Format("tvUser{0}.gif", (printTemplateDTO.Target == PrintTemplateSource.TempSource ? string.Empty : "_mb"));
                            }
                            node.Text = (printTemplateDTO.Title);
                            // The template ID becomes the node value. Ts and Describe travel in
                            // the attributes "DataItem" and "Title".
                            node.Value = printTemplateDTO.ID.ToString();
                            node.IsLeaf = true;
                            node.Attributes["DataItem"] = printTemplateDTO.Ts;
                            node.Attributes["Title"] = printTemplateDTO.Describe;
                            if (issys == "1")
                            {
                                if (printTemplateDTO.IsBackup)
                                {
                                    if (printTemplateDTO.IsDefault)
                                        dirList.Insert(0, node);
                                    else
                                        dirList.Add(node);
                                }
                            }
                            else
                            {
                                if (printTemplateDTO.IsDefault)
                                    dirList.Insert(0, node);
                                else
                                    dirList.Add(node);
                            }
                        }
                    }
                }


            }
            return dirList;
        }

        [AjaxMethod]
        public string GetDescribe()
        {
            string _describe = string.Empty;
            // Reads the description from the PrintWizzardSetting object in session. Returns an
            // empty string when no such entry exists.
            if (TPContext.Current.Session["PrintWizzardSetting"] != null)
            {
                _describe = (TPContext.Current.Session["PrintWizzardSetting"] as PrintWizzardSetting).Describe;
            }
            return _describe;
        }
        /// <summary>
        /// 获得自定义模板的数量
        /// </summary>
        /// <returns></returns>
        protected int IsExistedUserTemplate(string voucherName)
        {
            IPrintService printService = (IPrintService)ServiceFactory.getService();
            int existedUserTemplateCount = 0;
            UserInfo ui = TPContext.Current.User as UserInfo;
            // Counts only selected, non-backup templates, always querying with print type
            // "Voucher" whatever the page's type. LoadTreeNodes treats a count of exactly 1 as the
            // trigger for its save-as default handling.
            foreach (PrintTemplateDTO printTemplateDTO in printService.GetSelectTemplateList(voucherName, " and IsNewPrint=1 ", ui.UserID, "Voucher"))
            {
                if (printTemplateDTO.IsSelect && !printTemplateDTO.IsBackup)
                {
                    existedUserTemplateCount++;
                }
            }
            return existedUserTemplateCount;
        }
    }
}
