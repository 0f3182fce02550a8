/*
 * Backs a dialog for choosing a backup folder from a lazily loaded folder tree. Page_PreLoad
 * localizes and adds the OK and Cancel buttons. On the first request, Page_Load passes the
 * BackPath query value to client script, and on every request it registers this page's Ajax
 * methods. LoadTreeNodes returns drive nodes for "root" and child folders for any other path.
 * IsLocal reads the backup configuration to choose between the local file system via
 * IServerUtility and a server listing via IUpdate. HasRight asks the account service whether a
 * path is writable.
 */
using AjaxPro;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using Ufida.T.BAP.Web;
using Ufida.T.BAP.Web.Base;
using Ufida.T.EAP.Account.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.ServerUtility;
using Ufida.T.EAP.Login;
using System.Data;
using Lanmeria.EAP.TSystem.Web.UI;
using Ufida.T.EAP.AccountUpdate;
using Ufida.T.UIP.Base.ExceptionHandler;
using Lanmeria.EAP.RWS.Base.Contexts;
using System.Linq;

namespace Lanmeria.EAP.RWS.UIP.SM.BackUpRestore
{

    /// <summary>
    /// AjaxPro exposes this page's AjaxMethod members to client script under the name
    /// "SettingBackup".
    /// </summary>
    [AjaxNamespace("SettingBackup")]
    /// <summary>
    /// 备份设置面板
    /// </summary>
    public class SettingBackupPath : Ufida.T.EAP.UIP.Base.BasePage
    {
        private readonly Button btnOK = new Button
        {
            CssClass = "btn_normal big",
            ID = "btnOK",
            OnClientClick = "return ReturnPathValue();",
            AccessKey = "s"
        };

        private readonly Button btnCancel = new Button
        {
            CssClass = "btn_normal big",
            ID = "btnCancel",
            OnClientClick = "return Cancel();",
            AccessKey = "c"
        };
        /// <summary>
        /// The three services are resolved each time a page instance is constructed and are shared
        /// by LoadTreeNodes, IsLocal and GetAllDrive.
        /// </summary>
        private IServerUtility serverUtility = ServiceFactory.getService() as IServerUtility;
        private IBack back = (IBack)ServiceFactory.getService();
        IUpdate serverDir = ServiceFactory.getService() as IUpdate;

        protected override void Page_PreLoad()
        {
            btnOK.Text = GetGlobalResourceObject("Common", "CommonOK");
            btnOK.ToolTip = GetGlobalResourceObject("Common", "CommonOK_Tip");
            this.AddControls(btnOK);

            btnCancel.Text = GetGlobalResourceObject("Common", "CommonCancel");
            btnCancel.ToolTip = GetGlobalResourceObject("Common", "CommonCancel_Tip");
            this.AddControls(btnCancel);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!Page.IsPostBack)
                {
                    var backPath = Request.QueryString["BackPath"];
                    // Trailing backslashes are removed, so "D:\Backup\\" becomes "D:\Backup". A
                    // missing BackPath makes EndsWith throw, and the catch below passes that
                    // exception to the exception handler.
                    if (backPath.EndsWith("\\"))
                    {
                        backPath = backPath.TrimEnd(new char[] { '\\' });
                    }
                    // Encoding escapes quotes and backslashes, so the path can sit inside the
                    // single-quoted JavaScript literal built on the next line.
                    backPath = HttpUtility.JavaScriptStringEncode(backPath);
                    ClientScript.RegisterClientScriptBlock(GetType(), "__path", "var backPath='" + backPath + "';", true);
                }
                // This runs on postbacks too, so the Ajax proxies are always available to the page
                // script.
                Utility_RWS.RegisterTypeForAjaxNonDefaultScript(GetType());
                Page.Header.Title = ResourceHelper.GetResourceValue("Account", "Account1454");

                ClientScript.RegisterClientScriptBlock(GetType(), null, "var SysManage2342='" + ResourceHelper.GetResourceValue("SysManage", "SysManage2342") + "';", true);
            }
            catch (Exception ex)
            {
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
            }
        }

        [AjaxMethod]
        public List<TreeNodeInfo> LoadTreeNodes(string value)
        {
            // The client asks for "root" first and gets the drive list. Every other value is a
            // folder path that was returned as a node Value earlier.
            if (value == "root")
            {
                return GetAllDrive();
            }
            // A backslash is appended so that a drive value such as "D:" becomes "D:\", the drive
            // root, instead of the current directory on that drive.
            string path = value + @"\";
            var hostPort = AccountManager.GetHostAndPort();
            DirectoryInfo dir = new DirectoryInfo(path);
            var nodeList = new List<TreeNodeInfo>();
            var allNode = new Dictionary<string, string>();
            var allNode_HasChild = new Dictionary<string, bool>();
            if (IsLocal())
            {
                //在Windows上执行时操作本机
                var dirInfoList = serverUtility.GetDirectoryInfoList(path);

                foreach (var item in dirInfoList)
                {
                    var attributes = item.Attributes;

                    // Hidden folders are detected by the flags' text, for example "Hidden, System,
                    // Directory", and are left out.
                    if (attributes.ToString().IndexOf("Hidden") != -1)
                        continue;

                    // When a name repeats, only its first occurrence is kept.
                    if (allNode.ContainsKey(item.Name))
                        continue;
                    try
                    {
                        // If GetFiles throws (for example, access is denied), the folder is logged
                        // and skipped, because the Add that follows never runs.
                        var files = item.GetFiles();
                        allNode.Add(item.Name, item.FullName);
                        // Despite its name, allNode_HasChild stores the IsLeaf flag. It is false
                        // when the folder has any files, or any subfolders; only a completely
                        // empty folder gets true. A folder holding one file is therefore shown as
                        // expandable.
                        if (files != null && files.Length != 0)
                        {
                            allNode_HasChild.Add(item.Name, false);
                        }
                        else
                        {
                            var subDirs = item.GetDirectories();
                            if (subDirs != null && subDirs.Length != 0)
                            {
                                allNode_HasChild.Add(item.Name, false);
                            }
                            else
                            {
                                allNode_HasChild.Add(item.Name, true);
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        UIPLogManager.Log(e.Message.ToString());
                    }
                }
                if (allNode != null)
                {
                    // Nodes are built in the dictionary's enumeration order, each with the folder
                    // name as text and the full path as value.
                    foreach (string key in allNode.Keys)
                    {
                        TreeNodeInfo nodeinfo = new TreeNodeInfo();
                        nodeinfo.Text = key;
                        nodeinfo.Value = allNode[key];
                        nodeinfo.IsLeaf = allNode_HasChild[key];
                        nodeList.Add(nodeinfo);
                    }
                }
            }
            else
            {
                //从服务器端获取目录结构信息
                allNode = serverDir.GetDirectoryInfoList(path);
                if (allNode != null)
                {
                    foreach (string key in allNode.Keys)
                    {
                        // The server listing carries no content information, so every folder is
                        // marked expandable.
                        TreeNodeInfo nodeinfo = new TreeNodeInfo();
                        nodeinfo.Text = key;
                        nodeinfo.Value = allNode[key];
                        nodeinfo.IsLeaf = false;
                        nodeList.Add(nodeinfo);
                    }
                }
            }
            return nodeList;
        }

        private bool IsLocal()
        {
            // Only the first row's "IsLocal" column is read. An empty configuration table means
            // the local file system is used.
            DataTable dt = new DataTable();
            dt = back.GetConfigTable();
            if (dt.Rows.Count > 0)
            {
                bool result = Convert.ToBoolean(dt.Rows[0]["IsLocal"]);
                return result;
            }
            return true;
        }

        private List<TreeNodeInfo> GetAllDrive()
        {
            String[] allDriveStrs = new string[50];
            var allDirNameStrList = new List<string>();
            var nodeList = new List<TreeNodeInfo>();
            if (IsLocal())
            {
                // The drive list is cast with "as" to List<string> and copied into an array,
                // replacing the initial 50-slot array.
                allDriveStrs = (serverUtility.GetAllLogicDrivers() as List<string>).ToArray();

            }
            else
            {
                Dictionary<string, string> allDir = serverDir.GetServerDirectory();
                if (allDir != null)
                {
                    allDriveStrs = new String[allDir.Count];
                    allDir.Keys.CopyTo(allDriveStrs, 0);
                }
            }
            for (int i = 0; i < allDriveStrs.Length; i++)
            {
                var nodeinfo = new TreeNodeInfo();
                // Only the first two characters are kept, so "C:\" becomes "C:". LoadTreeNodes
                // later appends the backslash when that value is expanded.
                string driveName = allDriveStrs[i].Substring(0, 2);

                nodeinfo.Text = driveName;
                nodeinfo.Value = driveName;
                nodeinfo.IsLeaf = false;
                nodeList.Add(nodeinfo);
            }
            return nodeList;
        }

        /// <summary>
        /// 用于判断是否真正有权限进行恢复功能
        /// </summary>
        [AjaxMethod]
        public bool HasRight(string path)
        {
            // Write permission is decided entirely by IAccount.HasWriteRight for the given path.
            return (ServiceFactory.getService() as IAccount).HasWriteRight(path);
        }
    }
}
