/*
 * Shows the database backup path and answers AjaxPro calls that check a chosen path and report
 * backup-related settings. Page_Load and CheckPath both read the first row of the backup
 * configuration table to choose between a local and a remote database server. The local branch
 * starts from the account's database folder and falls back to other paths when that folder is
 * missing. The remote branch asks the service for the server's data path. The remaining Ajax
 * methods return service results directly.
 */
using System;
using System.Data;
using System.IO;
using System.Web.UI;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Account.Interface;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.Aop;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI;
using Ufida.T.SM.Interface;
using Ufida.T.SM.Login.Interface;
using Ufida.T.EAP.ErrorInfo;
using Lanmeria.EAP.RWS.UIP.Helper;

namespace Lanmeria.EAP.RWS.UIP.SM.BackUpRestore
{
    [AjaxPro.AjaxNamespace("CommonPage_BackUpRestore_BackTip")]
    public partial class BackTip : BasePage
    {
        /// <summary>
        /// Page_Load sets its text to one resource string for a local server and replaces it with
        /// another for a remote one.
        /// </summary>
        private readonly TSystem.Web.UI.WebControls.Label Label2 = new TSystem.Web.UI.WebControls.Label()
        {
            ID = "Label2"
        };
        

        /// <summary>
        /// With at least one config row, ReadOnly becomes !isLocal, so the box is editable only for
        /// a local server; with no config rows it stays read-only from this initializer. Page_Load
        /// overwrites the placeholder Text with the resolved path.
        /// </summary>
        private readonly TSystem.Web.UI.WebControls.TextBox TextBox1 = new TSystem.Web.UI.WebControls.TextBox()
        {
            CssClass = "textbox_normal",
            ID = "TextBox1",
            ReadOnly = true,
            TextMode = TextBoxMode.MultiLine,
            Text = "浏览..."
        };
        /// <summary>
        /// Returning false after OpenServerPath stops the click from posting back. The button is
        /// enabled only for a local server and is disabled again for users with a TenantId.
        /// </summary>
        private readonly TSystem.Web.UI.WebControls.Button BtnBrowser = new TSystem.Web.UI.WebControls.Button()
        {
            CssClass = "btn_normal",
            ID = "BtnBrowser",
            OnClientClick = "OpenServerPath();return false;",
            Text = ""
        };
       
        /// <summary>
        /// Filled by Page_Load and copied into TextBox1 at the end of it.
        /// </summary>
        protected string path = string.Empty;

        /// <summary>
        /// Services are fetched when each page instance is created, before any page event runs.
        /// </summary>
        private Ufida.T.EAP.Account.Interface.IBack backAccount = (Ufida.T.EAP.Account.Interface.IBack)Ufida.T.EAP.Aop.ServiceFactory.getService();

        private IAccount account = Ufida.T.EAP.Aop.ServiceFactory.getService() as IAccount;

        protected override void Page_PreLoad()
        {
            this.AddControls(new TSystem.Web.UI.Control[] { this.Label2});
            this.TextBox1.AddStyle("height:90px; width:360px;");
            this.AddControls(new TSystem.Web.UI.Control[] { this.TextBox1 });
            this.AddControls(new TSystem.Web.UI.Control[] { this.BtnBrowser });
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.Account.Account1349",
                Text = GetGlobalResourceObject(@"Account", @"Account1349")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources:Account,Account1438",
                Text = GetGlobalResourceObject(@"Account", @"Account1438")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.Account.Account1270",
                Text = GetGlobalResourceObject(@"Account", @"Account1270")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.Account.Account1270",
                Text = GetGlobalResourceObject(@"Account", @"Account1270")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.Common.CommonCancel",
                Text = GetGlobalResourceObject(@"Common", @"CommonCancel")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.Common.CommonCancel",
                Text = GetGlobalResourceObject(@"Common", @"CommonCancel")
            });

            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Users who are not logged in get SessionException before any configuration or path
            // lookup.
            if (!((UserInfo)TPContext.Current.User).IsLogin)
            {
                throw new SessionException();
            }

            // Makes this class's AjaxMethod members callable from the page's script.
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(BackTip));
            DataTable dt = new DataTable();
            dt = backAccount.GetConfigTable();
            // Defaults to true, so an empty config table is handled as a local server.
            bool isLocal = true;
            Label2.Text = ResourceHelper.GetResourceValue("Account", "Account1336");

            if (dt.Rows.Count > 0)
            {
                // A nonzero value gives true (local) and 0 gives false (remote).
                isLocal = Convert.ToBoolean(dt.Rows[0]["IsLocal"]);//configtable取出的值是int型，需转型后再进行比较
                this.BtnBrowser.Enabled = isLocal;
                this.TextBox1.ReadOnly = !isLocal;
                if (!isLocal)
                {
                    string serverName = Convert.ToString(dt.Rows[0]["DatabaseServer"]);
                    IAccount iaccount = ServiceFactory.getService() as IAccount;
                    // For a remote server the path comes from the service and skips the local
                    // fallbacks below.
                    path = iaccount.GetRemoteDBDataPath(serverName); ;
                    Label2.Text = ResourceHelper.GetResourceValue("Account", "Account40001");
                }
            }
            if (isLocal)
            {
                UserInfo userinfo = TPContext.Current.User as UserInfo;
                if (userinfo != null && !string.IsNullOrEmpty(userinfo.TenantId))
                {
                    this.BtnBrowser.Enabled = false;
                }
                // The account number comes from the query string and selects which account's
                // database folder is used.
                string accNum = Request.QueryString["accNum"];
                path = account.GetAccountDBPath(accNum);
                // Fallback order: the account's database folder, then the configured default
                // backup path, then a folder derived from the site root.
                if (!Directory.Exists(path))
                {
                    Ufida.T.EAP.DataStruct.Account.DefaultBackUpPathInfo info = account.GetDefaultBackUpPath();
                    if (string.IsNullOrEmpty(info.BackUpPath))
                    {
                        path = Server.MapPath("~/");
                        // For example, "C:\Site\Web\" trims to "C:\Site\Web", the last backslash
                        // is at index 7, Substring gives "C:\Site", and the result is
                        // "C:\Site\DBServer\data".
                        int a = path.TrimEnd('\\').LastIndexOf("\\");
                        path = path.Substring(0, a);
                        path = path + "\\DBServer" + "\\data";
                    }
                    else
                    {
                        path = info.BackUpPath;
                    }

                }

            }
            TextBox1.Text = path;
            // A negative expiry stops the browser from reusing a cached copy, so the path is
            // worked out again on each visit.
            Response.Expires = -1;
        }
        #region 验证备份路径

        [AjaxPro.AjaxMethod]
        public string CheckPath(string path)
        {
            if (!((UserInfo)TPContext.Current.User).IsLogin)
            {
                throw new SessionException();
            }
            DataTable dt = new DataTable();
            dt = backAccount.GetConfigTable();
            string serverName = string.Empty;
            bool isLocal = true;
            // Same rules as Page_Load: with no rows the path is checked as local and serverName
            // stays empty.
            if (dt.Rows.Count > 0)
            {
                isLocal = Convert.ToBoolean(dt.Rows[0]["IsLocal"]);//configtable中值是int型，需转为Bool型
                serverName = Convert.ToString(dt.Rows[0]["DatabaseServer"]);
            }
            if (isLocal)
            {
                // A missing local folder returns the Account1464 message without calling the
                // service.
                if (Directory.Exists(path))
                {
                    return CheckLocal(path);
                }
                return ResourceHelper.GetResourceValue("Account", "Account1464");
            }
            // Remote paths are not checked with Directory.Exists here, because the path exists on
            // the database server and not on the web server.
            return CheckRemote(path, serverName);
        }
        #endregion

        #region 判断是否开启云备份

        [AjaxPro.AjaxMethod]
        public bool IsShowCloudBackup()
        {
            return (ServiceFactory.getService() as IAccountService).IsShowCloudBackup();
        }
        #endregion

        #region 本地路径存在验证
        private string CheckLocal(string path)
        {
            IAccount service = (IAccount)ServiceFactory.getService();
            return service.CheckDBDataPath(path);
        }
        #endregion

        #region 远程路径存在验证
        private string CheckRemote(string path, string serverName)
        {
            IAccount service = ServiceFactory.getService() as IAccount;
            // A null from the service counts as success and is passed back as null. Any other
            // result is replaced by the fixed Account1455 message, so the service's own text is
            // not returned.
            if (service.CheckRemotePath(path, serverName) == null)
                return null;
            return ResourceHelper.GetResourceValue("Account", "Account1455");
        }
        #endregion

        [AjaxPro.AjaxMethod]
        public bool IsHasDog()
        {
            IBuildInfo buildInfo = Ufida.T.EAP.Aop.ServiceFactory.getService<IBuildInfo>();
            IDogWrapper dog = Ufida.T.EAP.Aop.ServiceFactory.getService<IDogWrapper>();
            // The product's version type is passed to the dog check, so the answer depends on the
            // installed build.
            VersionTypeEnum versionType = buildInfo.GetProductBuildInfo().VersionType;
            if (dog.IsHasDog(versionType))
            {
                return true;
            }
            else
                return false;
        }

        #region 检查云备份状态
        [AjaxPro.AjaxMethod]
        public object IsOpenOss()
        {
            // Passes an empty string as the argument and returns the service's result unchanged,
            // typed as object.
            return Ufida.T.EAP.Aop.ServiceFactory.getService<IAccount>().CheckCloudBak(string.Empty);
        }
        #endregion
        
        #region 新建重建时同步授权
        [AjaxPro.AjaxMethod]
        public object AppStoreLogin()
        {
            return (Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.EAP.AppStore.Interface.IAppStoreService).GetSDKParamAdmin();
        }
        #endregion
    }
}
