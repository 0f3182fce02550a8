/*
 * Serves the version-upgrade dialog, which offers two choices: upgrade the current account
 * directly, with an optional backup to a server path, or upgrade from a backup file chosen on the
 * server. The constructor creates the controls with default texts, and Page_PreLoad styles them
 * and adds them to the page. Page_Load then registers the class for AjaxPro, adds the dialog
 * scripts and checks the login. It reads the query string to decide which choice is enabled and
 * which account is shown. The three AjaxMethods are exposed to browser script and answer questions
 * about the dog, cloud backup and app-store parameters.
 */
using System;
using System.Web;
using System.Web.UI;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using AjaxPro;
using System.Collections.Specialized;
using Smart.Web;
using Smart.Comm;
using Ufida.T.EAP.WebControls;
using Ufida.T.SM.UIP.Upgrade;
using Ufida.T.SM.UIP;
using Ufida.T.SM.Interface;
using Ufida.T.SM.Login.Interface;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.NetJoin.Interface;
using Ufida.T.UIP.Base;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.Component;
using Ufida.T.EAP.UIP;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.CommonInterface.Common;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;

namespace Lanmeria.EAP.RWS.UIP.SM.SetupAccount.VersionUpdate
{
    /// <summary>
    /// AjaxPro publishes the AjaxMethods below to client script under the namespace
    /// "VersionUpgrade".
    /// </summary>
    [AjaxNamespace("VersionUpgrade")]
    public class VersionUpgrade : UpgradeControler
    {
        #region 界面控件

        /// <summary>
        /// Holds the restore-from-backup section. Page_Load shows it only to a logged-in user whose
        /// TenantId is empty.
        /// </summary>
        private readonly HtmlGenericControl restoreUpgradeDiv;
        /// <summary>
        /// directRadio and restoreRadio are checkboxes that share the Name "radioGroup". Page_Load
        /// checks exactly one of them.
        /// </summary>
        private readonly HtmlInputCheckBox directRadio;
        /// <summary>
        /// These hidden fields carry the query-string values userName, code and cloudid into the
        /// page for client script to read.
        /// </summary>
        private readonly HtmlInputHidden cloudUser;
        private readonly HtmlInputHidden cloudPw;
        private readonly HtmlInputHidden cloudid;
        private readonly Label directRadioTxt;
        private readonly HtmlInputCheckBox cbNeedBackupAccount;
        private readonly Label accText;
        private readonly Label accName;
        private readonly HtmlGenericControl divBackupAccountPath;
        private readonly TextBox txtBackupPath;
        private readonly Button BtnBrowser;
        private readonly HtmlInputCheckBox restoreRadio;
        private readonly Label restoreRadioTxt;
        private readonly Button selectRestorePath;
        private readonly Label tips0;
        private readonly Label tips1;
        private readonly Label tips2;
        private readonly Button confirm;
        private readonly Button cancel;

        /// <summary>
        /// The texts given here are defaults. Page_Load replaces most of them from resources,
        /// except when it returns early for isUpdate=false, in which case these texts remain.
        /// </summary>
        public VersionUpgrade()
        {
            restoreUpgradeDiv = new HtmlGenericControl("div") { ID = "restoreUpgradeDiv" };
            directRadio = new HtmlInputCheckBox { ID = "directRadio", Name = "radioGroup" };
            cloudUser = new HtmlInputHidden { ID = "cloudUser" };
            cloudPw = new HtmlInputHidden { ID = "cloudPw" };
            cloudid = new HtmlInputHidden { ID = "cloudid" };
            directRadioTxt = new Label { ID = "directRadioTxt", Text = "直接升级(必须选中升级账套)" };
            cbNeedBackupAccount = new HtmlInputCheckBox { ID = "cbNeedBackupAccount" };
            accText = new Label { ID = "accText", Text = "升级账套为：" };
            accName = new Label { ID = "accName", Text = "" };
            divBackupAccountPath = new HtmlGenericControl("div") { ID = "divBackupAccountPath" };
            // Read-only and multi-line, so the path can only come from Page_Load's default or from
            // the browse script.
            txtBackupPath = new TextBox { CssClass = "textbox_normal", ID = "txtBackupPath", ReadOnly = true, TextMode = TextBoxMode.MultiLine };
            // Runs OpenServerPath on the client and returns false, so the click never posts back.
            BtnBrowser = new Button { CssClass = "btn_normal", ID = "BtnBrowser", OnClientClick = "OpenServerPath();return false;" };
            restoreRadio = new HtmlInputCheckBox { ID = "restoreRadio", Name = "radioGroup" };
            restoreRadioTxt = new Label { ID = "restoreRadioTxt", Text = "选择备份文件升级" };
            selectRestorePath = new Button { CssClass = "btn_normal", ID = "selectRestorePath", Text = "浏览", OnClientClick = "return selectRestorePathClick();" };
            tips0 = new Label { ID = "tips0", Text = "注意:" };
            tips1 = new Label { ID = "tips1", Text = "只能选择服务器的备份文件" };
            tips2 = new Label { ID = "tips2", Text = "升级对业务数据的影响，请参见帮助!" };
            confirm = new Button { CssClass = "btn_normal big", ID = "confirm", Text = "升级", OnClientClick = "return confirmBtnClick()" };
            cancel = new Button { CssClass = "btn_normal big", ID = "cancel", Text = "取消", OnClientClick = "return cancelBtnClick();" };
        }

        /// <summary>
        /// Applies inline styles and adds the controls in dialog order: the direct-upgrade option,
        /// the backup option and path, the restore option, the tips, then the buttons.
        /// </summary>
        protected override void Page_PreLoad()
        {
            restoreUpgradeDiv.AddStyle("clear: both; padding-left: 10px; padding-top: 10px");
            this.AddControls(restoreUpgradeDiv);
            this.AddControls(directRadio);
            this.AddControls(cloudUser);
            this.AddControls(cloudPw);
            this.AddControls(cloudid);

            //直接升级
            this.AddControls(directRadioTxt);

            //备份账套
            cbNeedBackupAccount.AddStyle("margin-left:10px; margin-top:0px");
            this.AddControls(cbNeedBackupAccount);

            //账套信息
            this.AddControls(accText);
            this.AddControls(accName);

            //备份账套路径
            divBackupAccountPath.AddStyle(" padding-top: 10px");
            this.AddControls(divBackupAccountPath);
            txtBackupPath.AddStyle("width:350px; height:50px;");
            this.AddControls(txtBackupPath);
            // BtnBrowser is the only control whose text is taken from a resource here; the others
            // get theirs in Page_Load.
            BtnBrowser.Text = GetGlobalResourceObject("Account", "Account1438");
            this.AddControls(BtnBrowser);


            this.AddControls(restoreRadio);

            //选择恢复备份路径
            this.AddControls(restoreRadioTxt);
            this.AddControls(selectRestorePath);

            //提示信息
            tips0.AddStyle("font-size:12px;color:red;");
            this.AddControls(tips0);
            tips1.AddStyle("font-size:12px;color:red;");
            this.AddControls(tips1);
            tips2.AddStyle("font-size:12px;color:red;");
            this.AddControls(tips2);

            //升级、取消按钮
            this.AddControls(confirm);
            this.AddControls(cancel);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        #endregion

        /// <summary>
        /// Builds the dialog state from the login and the query string. If isUpdate is "false", or
        /// if dsname is absent, direct upgrade is disabled and restore is preselected. With a
        /// dsname present, direct upgrade is preselected for that account, with backup on.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string accname = string.Empty;
            string accnum = string.Empty;
            //判别是否是直接升级
            var dsname = string.Empty;
            // A negative expiry marks the response as already expired, so the browser requests the
            // dialog again instead of reusing a cached copy.
            Response.Expires = -1;
            this.Title = GetGlobalResourceObject("SysManage", "VersionUpgradeTitle").ToString();
            // Registers this type so that its AjaxMethods can be called from the page's scripts.
            Utility_RWS.RegisterTypeForAjax(typeof(VersionUpgrade));
            //增加控件脚本
            this.AddJsFile("js/Challenger.js");
            this.AddJsFile("BAPView/js/Bap-vsdoc.js");
            this.AddJsFile("BAPView/js/Bap-resx.js");
            this.AddJsFile("SM/SetupAccount/VersionUpdate/Js/Upgrade-resx.js");
            this.AddJsFile("SM/SetupAccount/VersionUpdate/Js/VersionUpgrade.js");
            // A missing or logged-out user is passed to the session exception handler. A logged-in
            // user with a TenantId has the restore section hidden.
            if (null == CurrentUserInfo || !CurrentUserInfo.IsLogin)
            {
                // 没有登录、先登录再访问
                var ha = ExceptionHandlerFactory.GetExceptionHandler(new SessionException());
                ha.Handle(Page);
            }
            else if (!string.IsNullOrEmpty(CurrentUserInfo.TenantId))
            {
                restoreUpgradeDiv.Visible = false;
            }
            else
            {
                restoreUpgradeDiv.Visible = true;
            }

            // The check runs only when isUpdate is present. Convert.ToBoolean accepts only "true"
            // or "false" in any case and throws FormatException for values such as "1". For
            // "isUpdate=false" the method returns here, before the resource texts at the end are
            // applied.
            if (!string.IsNullOrEmpty(Request.QueryString["isUpdate"]) && !Convert.ToBoolean(Request.QueryString["isUpdate"]))
            {
                directRadio.Disabled = true;
                accName.Text = string.Empty;

                restoreRadio.Checked = true;
                cbNeedBackupAccount.Disabled = true;
                this.divBackupAccountPath.Visible = false;
                return;
            }
            else
            {
                // 不是内升级,会保存dsname
                if (!string.IsNullOrEmpty(Request.QueryString["dsname"]))
                {
                    NameValueCollection queryStrings;
                    // accname and accnum are read from a re-parse of the URL-decoded full query
                    // string. The other values are taken directly from Request.QueryString.
                    queryStrings = HttpUtility.ParseQueryString(HttpUtility.UrlDecode(Request.QueryString.ToString()));
                    accname = queryStrings["accname"];
                    accnum = queryStrings["accnum"];
                    dsname = Request.QueryString["dsname"];
                    cloudUser.Value = Request.QueryString["userName"];
                    cloudPw.Value = Request.QueryString["code"];
                    cloudid.Value = Request.QueryString["cloudid"];

                    // The account number is left-padded to three digits and HTML-encoded with the
                    // name. For example, accnum "7" and accname "Demo" display as "007 Demo".
                    accName.Text = HttpUtility.HtmlEncode(accnum.PadLeft(3, '0') + " " + accname);
                    directRadio.Checked = true;
                    selectRestorePath.Enabled = false;
                    cbNeedBackupAccount.Disabled = false;

                    //默认勾选「备份账套」复选框，并且账套备份路径使用默认路径
                    cbNeedBackupAccount.Checked = true;
                    // Backup is checked by default, and the path box starts with the default
                    // backup path for this account number.
                    txtBackupPath.Text = GetDefaultBackupPath(accnum);
                    this.divBackupAccountPath.Visible = true;
                }
                else
                {
                    // With no dsname, the state matches the isUpdate=false case, but execution
                    // continues so the resource texts below are still applied.
                    directRadio.Disabled = true;
                    accName.Text = string.Empty;

                    restoreRadio.Checked = true;
                    cbNeedBackupAccount.Disabled = true;
                    this.divBackupAccountPath.Visible = false;
                }
            }
            // Replaces the constructor's default texts with resource strings from the "SysManage"
            // set.
            directRadioTxt.Text = GetGlobalResourceObject("SysManage", "DirectUpgradeTip").ToString();
            accText.Text = GetGlobalResourceObject("SysManage", "CurrentUpgradeAccTip").ToString(); ;
            restoreRadioTxt.Text = GetGlobalResourceObject("SysManage", "SelectBackupFileToUpgrade").ToString(); ;
            selectRestorePath.Text = GetGlobalResourceObject("SysManage", "SelectPath").ToString(); ;
            tips0.Text = GetGlobalResourceObject("SysManage", "Attention").ToString(); ;
            tips1.Text = GetGlobalResourceObject("SysManage", "OnlySelectFileInServer").ToString(); ;
            tips2.Text = GetGlobalResourceObject("SysManage", "SeeHelpFile").ToString(); ;
            confirm.Text = GetGlobalResourceObject("SysManage", "UpgradeNow").ToString(); ;
            cancel.Text = GetGlobalResourceObject("SysManage", "Cancel").ToString(); ;
        }

        /// <summary>
        /// 判断是否有密钥
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public bool IsHasDog()
        {

            // Reads the VersionType of the current product build and returns whether the dog
            // wrapper reports a dog for that type. The if/return pair gives the same result as
            // returning dw.IsHasDog(vType).
            var buildInfo = ServiceFactory.getService<IBuildInfo>();
            IDogWrapper dw = ServiceFactory.getService<IDogWrapper>();
            var vType = buildInfo.GetProductBuildInfo().VersionType;
            if (!dw.IsHasDog(vType))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 是否微云登陆
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public object IsOpenOss()
        {
            // Passes an empty string to CheckCloudBak and returns its result to the client as an
            // untyped object.
            var account = ServiceFactory.getService<IAccount>();
            return account.CheckCloudBak(string.Empty);
        }

        [AjaxMethod]
        public object AppStoreLogin()
        {
            // Takes the untyped service from the factory, casts it with "as" to the app-store
            // service interface, and returns its admin SDK parameters to the client.
            return (ServiceFactory.getService() as Ufida.T.EAP.AppStore.Interface.IAppStoreService).GetSDKParamAdmin();
        }
    }
}
