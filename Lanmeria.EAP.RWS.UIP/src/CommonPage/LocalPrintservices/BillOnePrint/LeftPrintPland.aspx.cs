/*
 * Serves the print template page for a voucher or report, where templates are listed, set as
 * default, cancelled as default or deleted. Page_Load writes request values and the first print
 * directory's title into client script variables, builds the toolbar, and then applies the
 * operation named by the action and action2 request values. Errors from those operations are
 * handed to script as __actionerr. Script then calls LoadTreeNodes to get the template list as
 * tree leaves, with default templates placed first. IsExistedUserTemplate counts the user's own
 * selected templates, which decides whether a "saveas" request makes one of them the default.
 */
using AjaxPro;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using System.Security.Cryptography;
using System.Xml.Serialization;

using Ufida.T.BAP.Web.Base;
using Ufida.T.TUFO.FormReport.UI;
using Ufida.T.EAP.Print.Controller;
using Ufida.T.EAP.Print.UI;
using Ufida.T.EAP.Print.DTO;
using Ufida.T.EAP.Tools;
using Ufida.T.BAP.Web.UI.TreeView_RWS;
using Ufida.T.BAP.Web.UI;
using Ufida.T.EAP.Print;
using Ufida.T.SM.CommonInterface;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.Print.Interface;
using Ufida.T.EAP.Data;
using Ufida.T.BAP.Web.ClientComponent;
using Ufida.T.EAP.UIP;
using Ufida.T.EAP.CommonFunction;
using Ufida.T.EAP.Utils;
using Lanmeria.EAP.RWS.UIP;
using EAP.Web.RequestService;
using Formula=Ufida.T.BAP.Web.UI.TreeView_RWS.Formula;
using Ufida.T.BAP.Web.TreeViewNodeDirCut;
using System.Diagnostics;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.LocalPrintservices.BillOnePrint
{
    /**
     * 单据打印页面。
     * **/
    [AjaxNamespace("LeftPrintPland")]
    public class LeftPrintPland : Base.Abstractions.PageAspx
    {
        /// <summary>
        /// Page_LoadComplete writes these values into the page elements that have the same ids.
        /// </summary>
        public string _clsid;
        public string _codebase;

        protected override void Page_PreLoad()
        {
        }

        protected override void Page_LoadComplete(Base.Contexts.PageLoadContext context)
        {
            context.AddResults(new Base.Results.ReplaceTextResult
            {
                Id = "_clsid",//替换元素标识
                Text = this._clsid//替换的文本
            });
            context.AddResults(new Base.Results.ReplaceTextResult
            {
                Id = "_codebase",//替换元素标识
                Text = this._codebase//替换的文本
            });
            base.Page_LoadComplete(context);
        }
        /// <summary>
        /// These fields are resolved once per page instance. LoadTreeNodes and
        /// IsExistedUserTemplate resolve their own local service instead.
        /// </summary>
        IPrintService printService =
            Aop.ServiceFactory.getService() as IPrintService;
        IOperationLogService oprtLog = Aop.ServiceFactory.getService() as IOperationLogService;
        /// <summary>
        /// Holds the printclass request value. The setDefault/importcll and cancelDefault branches
        /// pass it to the service, while the delete branch passes string.Empty instead.
        /// </summary>
        private string _printClass = string.Empty;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers this page and AjaxPrintHelp so that the AjaxMethod members of both can be
            // called from script.
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(LeftPrintPland));
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(AjaxPrintHelp));
            string action = Request.Params["action"];

            string templateid = Request.Params["templateid"];

            string action2 = Request.Params["action2"];

            string templateid2 = Request.Params["templateid2"];

            _printClass = Request.Params["printclass"];

            string sys = string.Empty;
            sys = Request.Params["sys"];
            // JavaScriptStringEncode escapes the value so it can sit inside the single-quoted
            // JavaScript literal.
            ClientScript.RegisterClientScriptBlock(GetType(), "issys", "var issys='" + HttpUtility.JavaScriptStringEncode(sys) + "';", true);
            this.InitImageToolbar();
            // The voucher name is read from the query string only, while the other values come
            // from Request.Params, which also covers form fields, cookies and server variables.
            string voucherName = Request.QueryString["vouchername"];
            ClientScript.RegisterClientScriptBlock(GetType(), "__voucherName", "var _voucherName='" + HttpUtility.JavaScriptStringEncode(voucherName) + "';", true);
            UFTable dirs;
            // A non-empty name is URL-decoded before the lookup. A null or empty name lists all
            // directories.
            if (voucherName != null && voucherName != string.Empty)
            {
                
                dirs = this.printService.GetDirs(Server.UrlDecode(voucherName));
            }
            else
                dirs = printService.GetDirs();

            // If no directory matches the voucher name, the page falls back to the full directory
            // list so that a title can still be read from row 0.
            if (dirs.Count == 0)
            {
                dirs = printService.GetDirs();
            }
            string disPlayTitle = ((PrintDirDTO)dirs.getDTO(new PrintDirDTO(), 0, 2)).Title;
            ClientScript.RegisterClientScriptBlock(GetType(), "__voucherTitle", "var _voucherTitle='" + HttpUtility.JavaScriptStringEncode(disPlayTitle) + "';", true);
            // Emitted to script as the string '1' for reports and '0' otherwise.
            int printReportType = this.PrintDirType;
            ClientScript.RegisterClientScriptBlock(GetType(), "__reportType", "var _reportType='" + printReportType.ToString() + "';", true);
            UserInfo userInfo = TPContext.Current.User as UserInfo;
            // This action2 step runs before, and apart from, the action branches below. It has no
            // try/catch, so an error here is not turned into __actionerr.
            if ("setDefault".Equals(action2, StringComparison.CurrentCultureIgnoreCase))
            {
                this.printService.SetDefaultTemplate(templateid2, userInfo.UserID, voucherName, string.Empty);
            }
            //删除
            if ("delete".Equals(action, StringComparison.CurrentCultureIgnoreCase))
            {
                // DeleteTemplate catches and traces its own errors, so the default-setting steps
                // below run even when the delete failed.
                this.DeleteTemplate(templateid, voucherName);
                // After a delete, up to two templates can be made default: newSysTemplateId first,
                // then templateid2. Both report failures under the same script key, and
                // ClientScriptManager ignores a second registration with the same type and key, so
                // only the first error message reaches the client.
                if (Request.QueryString["newSysTemplateId"] != null)
                {
                    try
                    {
                        this.printService.SetDefaultTemplate(
                                                        Request.QueryString["newSysTemplateId"].ToString(),
                                                        userInfo.UserID,
                                                        voucherName,
                                                        string.Empty);
                    }
                    catch (Exception ex)
                    {
                        ClientScript.RegisterClientScriptBlock(GetType(), "__actionerr", "var __actionerr='" + HttpUtility.JavaScriptStringEncode(ex.Message) + "';", true);
                    }
                }
                // For a non-null value, appending string.Empty changes nothing, so this simply
                // checks that templateid2 is non-empty.
                if (templateid2 != null && templateid2 + string.Empty != string.Empty)
                {
                    try
                    {
                        this.printService.SetDefaultTemplate(
                            templateid2,
                            userInfo.UserID,
                            voucherName,
                            string.Empty);
                    }
                    catch (Exception ex)
                    {
                        ClientScript.RegisterClientScriptBlock(GetType(), "__actionerr", "var __actionerr='" + HttpUtility.JavaScriptStringEncode(ex.Message) + "';", true);
                    }
                }
            }
            //设为默认
            else if ("setDefault".Equals(action, StringComparison.CurrentCultureIgnoreCase) || "importcll".Equals(action, StringComparison.CurrentCultureIgnoreCase))
            {
                try
                {
                    this.printService.SetDefaultTemplate(templateid,
                     userInfo.UserID,
                    voucherName,
                    _printClass);
                }
                catch (Exception ex)
                {
                    ClientScript.RegisterClientScriptBlock(GetType(), "__actionerr", "var __actionerr='" + HttpUtility.JavaScriptStringEncode(ex.Message) + "';", true);
                }
            }
            //取消默认
            else if ("cancelDefault".Equals(action, StringComparison.CurrentCultureIgnoreCase))
            {
                try
                {
                    printService.CancelDefaultTemplate(templateid,
                        userInfo.UserID,
                        voucherName,
                        _printClass);
                }
                catch (Exception ex)
                {
                    ClientScript.RegisterClientScriptBlock(GetType(), "__actionerr", "var __actionerr='" + HttpUtility.JavaScriptStringEncode(ex.Message) + "';", true);
                }
            }


        }

        /// <summary>
        /// Builds the toolbar that is rendered into the imageToolbarContainer element. A click
        /// calls the script function LeftDesignToolbarClick, which tells the items apart by keys
        /// such as rtNew or rtDelete.
        /// </summary>
        private void InitImageToolbar()
        {
            ImageToolbar toolbarMenu = new ImageToolbar(new PageClientComponentContainer(this.Page))
            {
                ClickEvent = "LeftDesignToolbarClick",
                ImageUrl="images/tree-toolbar.png",
                RenderTo = "imageToolbarContainer"
                
            };

            ImageToolbarItem toolbarItemNew = new ImageToolbarItem("新增", "rtNew");
            ImageToolbarItem toolbarItemSave = new ImageToolbarItem("保存", "rtSave");
            ImageToolbarItem toolbarItemSaveAs = new ImageToolbarItem("另存", "rtSaveAs");
            ImageToolbarItem toolbarItemSetDefault = new ImageToolbarItem("设为默认", "rtSetDefault");
            ImageToolbarItem toolbarItemCancelDefault = new ImageToolbarItem("取消默认", "rtCancelDefault");
            ImageToolbarItem toolbarItemRename = new ImageToolbarItem(
                this.GetGlobalResourceObject("Common", "CommonRename").ToString(), "rtRename");
            ImageToolbarItem toolbarItemDelete = new ImageToolbarItem(
                this.GetGlobalResourceObject("Common", "CommonDelete").ToString(), "rtDelete");
            ImageToolbarItem toolbarItemInput = new ImageToolbarItem("导入模板", "rtInput");
            ImageToolbarItem toolbarItemOutput = new ImageToolbarItem("导出模板", "rtOutput");
            ImageToolbarItem toolbarItemSelect = new ImageToolbarItem("选择模版", "rtSelect");
            ImageToolbarItem toolbarItemPrintpreview = new ImageToolbarItem("预览", "rtPrintpreview");
            var toolbarItemOutputTemSql = new ImageToolbarItem("导出SQL脚本", "rtOutputTemSql", false);
            toolbarItemPrintpreview.Visible = false;

            // In system setup mode (sys=1), import and select are hidden and the SQL script export
            // item is shown.
            if (IsSystemSetup)
            {
                toolbarItemInput.Visible = false;
                toolbarItemSelect.Visible = false;
                toolbarItemOutputTemSql.Visible = true;
            }

            // Items appear in the toolbar in the order they are added.
            toolbarMenu.Items.Add(toolbarItemNew);
            toolbarMenu.Items.Add(toolbarItemSave);
            toolbarMenu.Items.Add(toolbarItemSaveAs);
            toolbarMenu.Items.Add(toolbarItemSetDefault);
            toolbarMenu.Items.Add(toolbarItemCancelDefault);
            toolbarMenu.Items.Add(toolbarItemRename);
            toolbarMenu.Items.Add(toolbarItemDelete);

            toolbarMenu.Items.Add(toolbarItemInput);
            toolbarMenu.Items.Add(toolbarItemOutput);
            toolbarMenu.Items.Add(toolbarItemSelect);
            toolbarMenu.Items.Add(toolbarItemOutputTemSql);


            toolbarMenu.Render();
        }

        private int PrintDirType
        {
            get
            {
                // For example, type=report or type=1 gives 1, while type=voucher or no type gives
                // 0.
                return (Request.QueryString["type"] == "report" || Request.QueryString["type"] == "1") ? 1 : 0;
            }
        }

        private bool IsSystemSetup
        {
            // Only the exact query value "1" counts as system setup mode.
            get { return Request.QueryString["sys"] == "1"; }
        }

        /// <summary>
        /// Errors are written to Trace and swallowed, so the caller cannot tell whether the delete
        /// succeeded.
        /// </summary>
        private void DeleteTemplate(string id, string vchName)
        {
            try
            {
                printService.DeleteTemplate(id, vchName);
                
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
                return;
            }
        }

        /// <summary>
        /// Returns one flat list of leaf nodes covering every directory found for voucherName, or
        /// every directory when it is empty. Unlike Page_Load, it does not fall back to all
        /// directories when a voucher name matches none.
        /// </summary>
        [AjaxMethod]
        public List<TreeNodeInfo> LoadTreeNodes(string voucherName, string actionPara, string issys, string selectTemplateid, string printType)
        {
            IPrintService printService =
                Aop.ServiceFactory.getService() as IPrintService;

            UFTable dirs = null;
            string docName = voucherName;
            if (docName == null || docName + string.Empty == string.Empty)
            {
                dirs = printService.GetDirs();
            }
            else
            {
                dirs = printService.GetDirs(Server.UrlDecode(docName));
            }

            List<TreeNodeInfo> resultNodes = new List<TreeNodeInfo>();
            if (dirs != null)
            {
                UserInfo userInfo = TPContext.Current.User as UserInfo;
                for (int j = 0; j < dirs.Count; j++)
                {
                    PrintDirDTO printDirDTO = (PrintDirDTO)dirs.getDTO(new PrintDirDTO(), j, 2);

                    // For a case-insensitive "saveas" request, when the user has exactly one
                    // selected non-backup template, the first non-backup entry is made default
                    // through SetDefaultTemplateChangeSys and the loop stops. Backup entries met
                    // before it are only marked non-default in this list. IsExistedUserTemplate is
                    // called again on each pass and uses voucherName, not this directory's name.
                    IList<PrintTemplateDTO> defaultList = printService.GetSelectTemplateList(printDirDTO.Name,
                                                                        " and IsNewPrint=1 " //报表设计迁移兼容性，只获取新的模板类型
                                                                        , userInfo.UserID//具体用户或系统设置模式
                                                                        , printType);
                    foreach (PrintTemplateDTO tmpDTO in defaultList)
                    {
                        if (this.IsExistedUserTemplate(voucherName) == 1 && !string.IsNullOrEmpty(actionPara) && actionPara.ToLower() == "saveas")
                        {
                            if (!tmpDTO.IsBackup)
                            {
                                printService.SetDefaultTemplateChangeSys(tmpDTO.ID.ToString());
                                tmpDTO.IsDefault = true;
                                break;
                            }
                            else
                                tmpDTO.IsDefault = false;
                        }
                    }
                    // Label printing adds templateType=3 to the filter and uses the label list
                    // call with the directory ID. Every other print type uses the regular list.
                    // The IsDefault flags set on defaultList above do not carry over to listAll,
                    // which comes from a separate call.
                    string str = " and IsNewPrint=1";
                    IList<PrintTemplateDTO> listAll = null;
                    if (printType == "VoucherLabelPrint")
                    {
                        str = str + " and templateType=3";
                        listAll = printService.GetLableTemplateList(printDirDTO.Name, str, printDirDTO.ID.ToString(), userInfo.UserID);
                    }
                    else
                        listAll = printService.GetSelectTemplateList(printDirDTO.Name, str, userInfo.UserID, printType);
                    foreach (PrintTemplateDTO templateDTO in listAll)
                    {
                        // Only templates with IsSelect set become nodes.
                        if (templateDTO.IsSelect)
                        {
                            TreeNodeInfo node = new TreeNodeInfo();
                            // There are four outcomes: default backup gives default_backupnode and
                            // tvSysDefault.gif; default user gives default_usernode; non-default
                            // backup gives backupnode and tvSys.gif; non-default user gives node.
                            // The category set just below is always overwritten by one of the two
                            // inner branches.
                            if (templateDTO.IsDefault)
                            {

                                node.Attributes["Category"] = "defaultnode";
                                node.ImageUrl = "../img/tvDefault.gif";
                                if (templateDTO.IsBackup)
                                {
                                    node.Attributes["Category"] = "default_backupnode";
                                    node.ImageUrl = "../img/tvSysDefault.gif";
                                }
                                else
                                {
                                    node.Attributes["Category"] = "default_usernode";
                                    // A Target of 0 adds no suffix, and any other value adds
                                    // "_mb". For example, Target 1 gives tvUserDefault_mb.gif.
                                    node.ImageUrl = "../img/" + string.Format("tvUserDefault{0}.gif", templateDTO.Target == 0 ? string.Empty : "_mb");
                                }
                            }
                            else
                            {
                                if (templateDTO.IsBackup)
                                {
                                    node.Attributes["Category"] = "backupnode";
                                    node.ImageUrl = "../img/tvSys.gif";
                                }
                                else
                                {
                                    node.Attributes["Category"] = "node";
                                    node.ImageUrl = "../img/" + string.Format("tvUser{0}.gif", templateDTO.Target == 0 ? string.Empty : "_mb");
                                }

                            }
                            node.Text = templateDTO.Title; ;
                            node.Value = templateDTO.ID.ToString();
                            node.IsLeaf = true;
                            // DataItem carries the template's Ts value, and the Title attribute
                            // carries its Describe text.
                            node.Attributes["DataItem"] = templateDTO.Ts;
                            node.Attributes["Title"] = templateDTO.Describe;
                            
                            //默认模板靠前
                            if (issys == "1")
                            {
                                if (templateDTO.IsBackup)
                                {
                                    if (templateDTO.IsDefault)
                                    {
                                        resultNodes.Insert(0, node);
                                    }
                                    else
                                    {
                                        resultNodes.Add(node);
                                    }

                                }

                            }
                            else { 
                                if (templateDTO.IsDefault)
                                {
                                    resultNodes.Insert(0, node);
                                }
                                else
                                {
                                    resultNodes.Add(node);
                                }
                            }

                        }
                    }
                }

            }
            return resultNodes;
        }

        [AjaxMethod]
        public string GetDescribe()
        {
            string result = string.Empty;
            // Returns the Describe text of the PrintWizzardSetting stored in the session, or an
            // empty string when the session holds none.
            if (TPContext.Current.Session["PrintWizzardSetting"] != null)
            {
                result = (TPContext.Current.Session["PrintWizzardSetting"] as PrintWizzardSetting).Describe;
            }
            return result;
        }

        /// <summary>
        /// Counts the current user's templates for voucherName under the "Voucher" print type that
        /// are selected and not backups. For example, two such user templates plus one backup
        /// template give 2.
        /// </summary>
        protected int IsExistedUserTemplate(string voucherName)
    {
            IPrintService printService=
                Aop.ServiceFactory.getService() as IPrintService;
            int result = 0;
            UserInfo userInfo = TPContext.Current.User as UserInfo;

            IList<PrintTemplateDTO> defaultList = printService.GetSelectTemplateList(voucherName, 
                                                                           " and IsNewPrint=1 " //报表设计迁移兼容性，只获取新的模板类型
                                                                           , userInfo.UserID//具体用户或系统设置模式
                                                                           , "Voucher");
            foreach (PrintTemplateDTO tmpDTO in defaultList)
            {
                if (tmpDTO.IsSelect)
                {
                    if (!tmpDTO.IsBackup)
                    {
                        result = result + 1;
                    }
                
                }
            }
            return result;
    }
    }
}
