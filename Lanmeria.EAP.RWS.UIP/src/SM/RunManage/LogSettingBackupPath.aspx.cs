/*
 * Serves a popup for choosing a backup folder on the server through a tree that is loaded on
 * demand. On the first request the page writes the incoming path into a script variable so the
 * client can preselect it. The tree's load event calls LoadTreeNodes with "root" to list drives,
 * then with a node's Value to list that folder's subfolders. Every node's Value is a drive name or
 * a full path, so expanding a node feeds that path straight back into LoadTreeNode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ufida.T.EAP.CommonDTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Login;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.ServerUtility;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.UIP.Base;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.SM.UIP;
using Ufida.T.BAP.Web.Base;
using Ufida.T.DO.Common;
using Ufida.T.SM.CommonInterface;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.RWS.Base.Abstractions;

namespace Lanmeria.EAP.RWS.UIP.SM.RunManage
{
    [AjaxPro.AjaxNamespace("AC_LogSettingBackup")]
    public partial class LogSettingBackupPath : PageAspx
    {
        private readonly Button btnOK = new Button
        {
            ID = "btnOK",
            CssClass = "btn_normal big",
            OnClientClick = "return ReturnPathValue();",
            AccessKey = "s"
        };
        private readonly Button btnCancel = new Button
        {
            ID = "btnCancel",
            CssClass = "btn_normal big",
            OnClientClick = "return Cancel();",
            AccessKey = "c"
        };
        /// <summary>
        /// Replaced on each LoadTreeNode call with a service bound to the current host and port.
        /// </summary>
        private IServerUtility serverUtility;

        protected override void Page_PreLoad()
        {
            btnOK.Text = this.GetGlobalResourceObject("Common", "CommonSave");//保存
            btnOK.ToolTip = this.GetGlobalResourceObject("Common", "CommonSaveTip");
            this.AddControls(btnOK);

            this.btnCancel.Text = this.GetGlobalResourceObject("Common", "CommonCancel");//取消
            this.btnCancel.ToolTip = this.GetGlobalResourceObject("Common", "CommonCancel_Tip");
            this.AddControls(this.btnCancel);

        }
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(LogSettingBackupPath));
                // 标准页面
                BasePage Page = new BasePage();
                Page.RegCtlCss(this);
                if (!this.Page.IsPostBack)
                {
                    // Trailing backslashes are stripped and the text is JavaScript-escaped before
                    // being put inside quotes. For example, "D:\Bak\" becomes "D:\Bak", which is
                    // emitted as var backPath='D:\\Bak';.
                    string path = Request.QueryString["BackPath"];
                    path = path.TrimEnd('\\');
                    path = System.Web.HttpUtility.JavaScriptStringEncode(path);
                    this.ClientScript.RegisterClientScriptBlock(this.GetType(), "__path", "var backPath='" + path + "';", true);
                }
                this.Page.Header.Title = ResourceHelper.GetResourceValue("SysManage", "SysManage2340");//选择备份路径
                // The resource text is placed inside the quotes as it is, without the escaping
                // applied to backPath.
                this.ClientScript.RegisterClientScriptBlock(this.GetType(), null, "var SysManage2342='" + ResourceHelper.GetResourceValue("SysManage", "SysManage2342") + "';", true);
            }
            catch (Exception ex)
            {

                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
            }
        }

        private List<TreeNodeInfo> GetAllDrive()
        {
            string[] strDrivesArray;
            strDrivesArray = System.Environment.GetLogicalDrives();
            List<TreeNodeInfo> lstDrivers = new List<TreeNodeInfo>();
            for (int i = 0; i < strDrivesArray.Length; i++)
            {
                // Keeps only drives whose type code is 3; each other drive is left out of the
                // tree.
                if (Ufida.T.SM.UIP.PlatformInvokeKernel32.GetDriveType(strDrivesArray[i]) == 3)
                {
                    TreeNodeInfo info = new TreeNodeInfo();
                    // Cuts the root string down to its first two characters, e.g. "C:\" becomes
                    // "C:". LoadTreeNode later appends the backslash again.
                    string driveName = strDrivesArray[i].Substring(0, 2);
                    info.Text = driveName;
                    info.Value = driveName;
                    info.IsLeaf = false;

                    lstDrivers.Add(info);
                }
            }
            return lstDrivers;
        }
        #region AjaxPro

        /// <summary>
        /// AjaxPro供TreeView LoadNodeEvent调用
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public List<TreeNodeInfo> LoadTreeNodes(string value)
        {
            // "root" is the sentinel value for the top of the tree; any other value is treated as
            // a directory path.
            if (value == "root")
            {
                return GetAllDrive();
            }
            else
            {
                return LoadTreeNode(value);
            }
        }

        [AjaxPro.AjaxMethod]
        public List<TreeNodeInfo> LoadTreeNode(string backpath)
        {
            string ipPort = AccountManager.GetHostAndPort();
            serverUtility =
            ServiceFactory.getService(new CallParas(ipPort)) as IServerUtility;
            // Turns a drive node's value such as "C:" into "C:\" so the listing covers the drive's
            // root, not the process's current directory on that drive.
            string strCurPath = backpath + "\\";
            DirectoryInfo directoryInfo = new DirectoryInfo(strCurPath);
            try
            {
                Dictionary<String, String> ht = new Dictionary<String, String>();
                TreeNodeInfo ti = null;
                List<TreeNodeInfo> conclude = new List<TreeNodeInfo>();

                //再加目录
                foreach (DirectoryInfo item in serverUtility.GetDirectoryInfoList(strCurPath))
                {
                    // Hidden folders are detected by checking whether the attribute flags, written
                    // out as text, contain "Hidden".
                    if (!item.Attributes.ToString().Contains(FileAttributes.Hidden.ToString()))
                    {
                        //避免不可检测到错误
                        if (!ht.ContainsKey(item.Name))
                            ht.Add(item.Name, item.FullName);
                    }
                }
                if (ht != null && ht.Count > 0)
                {
                    foreach (string key in ht.Keys)
                    {
                        ti = new TreeNodeInfo();
                        ti.Text = key;
                        // The node's Value is the full path, so expanding this node later passes
                        // that path back into this method.
                        ti.Value = ht[key];
                        ti.IsLeaf = false;
                        conclude.Add(ti);
                    }
                }
                return conclude;
            }
            catch (Exception)
            {
                // Any failure while listing, such as a missing or inaccessible folder, yields null
                // instead of an empty list.
                return null;
            }
        }

        #endregion
    }
}
