/*
 * Serves a page for setting how operation logs are kept and cleared: how many days to keep them,
 * whether history is cleared by automatic batch or by hand, and where backups go. Page_PreLoad
 * fills in the localized labels and the two radio items and registers each control. Page_Load
 * checks the login, reads the skin, fills the controls from the stored parameters on the first
 * request, and hides the clear-mode controls under SaaS deployment. Client script then calls the
 * Ajax method SaveLogSetting, which builds an OperationLogBakParaInf, saves it through logService,
 * writes an operation log entry, and can start the log processing task.
 */
using System;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.CommonDTO;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.UIP.Base;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.SM.CommonInterface;
using Ufida.T.SM.Interface;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;

namespace Lanmeria.EAP.RWS.UIP.SM.RunManage
{
    [AjaxPro.AjaxNamespace("LogSetting")]
    public partial class LogSetting : BasePage
    {
        /// <summary>
        /// Holds only a key name until ReadResources replaces it with the localized "save
        /// succeeded" text on each Page_Load.
        /// </summary>
        private string SaveSuccess = "SaveSuccess";
        /// <summary>
        /// Shared by the designer's initial txtKeepDays text and by InitControlValue when no
        /// parameters are stored yet.
        /// </summary>
        private const string _DefaultKeepDays = "30";
        /// <summary>
        /// Resolved once, when the page object is constructed, and then used by both
        /// InitControlValue and SaveLogSetting.
        /// </summary>
        private IOperationLogService logService = (IOperationLogService)ServiceFactory.getService();
        /// <summary>
        /// Falls back to "ufida" unless the session holds a "Skin" value; Page_LoadComplete sends
        /// the final value to the client.
        /// </summary>
        protected string pSkinPath = "ufida";

        protected override void Page_PreLoad()
        {
            this.AddControls(this.Head1);
            this.AddControls(this.form1);
            this.AddControls(this.ProcessMethodCtrl);

            this.lab1.Text = base.GetGlobalResourceObject("SysManage", "SysManage2330");//保留天数
            this.lab1.AddStyle("valign:middle;");
            this.AddControls(this.lab1);

            this.AddControls(this.RequiredFieldValidator1);

            this.txtKeepDays.AddStyle("ime-mode: disabled");
            this.AddControls(this.txtKeepDays);

            this.lab2.Text = base.GetGlobalResourceObject("SysManage", "SysManage2333"); //历史日志备份清理方式：
            this.AddControls(this.lab2);

            // The order of the items matters: index 0 is the automatic batch mode (AutoConfirm)
            // and index 1 is manual (Confirm), and both InitControlValue and SetRadioControlStatus
            // rely on these positions.
            ListItem autoItem = new ListItem();
            autoItem.Text = base.GetGlobalResourceObject("SysManage", "SysManage2334"); //自动批处理
            autoItem.Attributes.Add("onclick", "Changed();");
            this.radioProcessMethod.Items.Add(autoItem);
            ListItem manualItem = new ListItem();
            manualItem.Text = base.GetGlobalResourceObject("SysManage", "SysManage2335"); //手动
            this.radioProcessMethod.Items.Add(manualItem);
            this.radioProcessMethod.AddStyle("width:270px;");

            this.AddControls(this.radioProcessMethod);
            this.lab4.Text = base.GetGlobalResourceObject("SysManage", "SysManage2336");//备份路径：
            this.AddControls(this.lab4);
            this.AddControls(this.RequiredFieldValidator2);

            this.AddControls(this.txtBakPath);

            this.btnSelectPath.AddStyle("padding-top: 0px; position: relative;");
            this.AddControls(this.btnSelectPath);

            //加载后立即执行：
            this.cbTakeEffectAfterSave.Text = base.GetGlobalResourceObject("SysManage", "SysManage2338");//加载后立即执行
            this.AddControls(this.cbTakeEffectAfterSave);
            this.AddControls(this.HiddenChanged);

            this.btnCancel.Text = base.GetGlobalResourceObject("Common", "CommonExit");//退出
            this.btnCancel.ToolTip = base.GetGlobalResourceObject("Common", "CommonExitTip");//退出返回到应用系统
            this.AddControls(this.btnCancel);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Tells the client to replace the "pSkinPath" placeholder with the skin name that
            // Page_Load chose.
            context.AddResults(new ReplaceTextResult
            {
                Id = "pSkinPath",
                Text = pSkinPath
            });
            base.Page_LoadComplete(context);
        }
        protected void Page_Load(object sender, EventArgs e)
        {

            try
            {

                ResourceHelper_RWS.RegisterJSResource(this, "SysManage");
                if (!TPContext.Current.User.IsLogin)
                {
                    throw new SessionException();
                }
                if (TPContext.Current.Session["Skin"] != null)
                {
                    this.pSkinPath = TPContext.Current.Session["Skin"].ToString();
                }

                if (!TPContext.Current.User.IsLogin) //-Session超时，弹出登录框            
                {
                    throw new SessionException();
                }
                ReadResources();
                if (!this.Page.IsPostBack)
                {
                    // The stored settings load only on the first request, so values the user has
                    // edited survive the postbacks raised by the radio list.
                    InitControlValue();
                    this.txtBakPath.Attributes.Add("onmouseover", "this.title=this.value;");
                }
                // Client-side filter: blocks any key outside the character codes 48–57 (the
                // digits) and blocks a leading 0. For example, typing "0" into the empty box is
                // rejected, while "10" is accepted. With MaxLength 4, the field holds at most
                // 9999.
                this.txtKeepDays.Attributes.Add("onKeypress", "if ((this.value.length ==0 && event.keyCode==48) || (event.keyCode < 48 || event.keyCode > 57)) event.returnValue = false;");

                // Under SaaS the clear-mode fieldset and the "take effect after save" box are
                // hidden; SaveLogSetting enforces the same choice on the server.
                if (this.GetDeplymentType() == TPDeployment.DeploymentType.SaaS)
                {
                    this.ProcessMethodCtrl.Style["display"] = "none";
                    this.cbTakeEffectAfterSave.Visible = false;
                }
                else
                {
                    this.cbTakeEffectAfterSave.Visible = true;
                }
                this.Page.Header.Title = ResourceHelper.GetResourceValue("Common", "CommonSetting");//系统维护-日志设置

                // 标准页面
                BasePage Page = new BasePage();
                Page.RegCtlCss(this);
                AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(LogSetting));
            }
            catch (Exception ex)
            {

                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
            }

        }

        /// <summary>
        /// 获取部署方式
        /// </summary>
        /// <returns></returns>
        public TPDeployment.DeploymentType GetDeplymentType()
        {
            // Asks the generic service factory for a service and uses it as ISystemRunTime to read
            // the deployment type.
            return (ServiceFactory.getService() as ISystemRunTime).GetDeploymentType();
        }

        /// <summary>
        /// 获取程序资源字符串
        /// </summary>
        private void ReadResources()
        {
            this.SaveSuccess = this.GetGlobalResourceObject("Account", "SaveSuccess").ToString();//保存成功            
        }

        /// <summary>
        /// 给相关控件初始化数据
        /// </summary>
        private void InitControlValue()
        {

            try
            {
                // A null result means nothing has been saved yet, so the else branch fills in
                // defaults: 30 days, manual mode, and the backup path the service suggests.
                OperationLogBakParaInf param = logService.GetLogParaInf();
                if (param != null)
                {
                    this.txtKeepDays.Text = param.KeepDays;
                    this.txtBakPath.Text = param.BakPath;
                    // A stored ClearMode that matches neither item leaves both unselected;
                    // SelectedIndex is then -1, so SetRadioControlStatus keeps the path controls
                    // enabled.
                    if (ClearMode.AutoConfirm == param.ClearMode)
                        this.radioProcessMethod.Items[0].Selected = true;
                    if (param.ClearMode == ClearMode.Confirm)
                        this.radioProcessMethod.Items[1].Selected = true;
                }
                else
                {
                    this.txtKeepDays.Text = _DefaultKeepDays;
                    this.radioProcessMethod.Items[1].Selected = true;
                    string bakPath = logService.GetLogBakPath();
                    this.txtBakPath.Text = bakPath; ;
                }
                SetRadioControlStatus();
            }
            catch (Exception ex)
            {
                // Any failure while loading is shown to the user as a browser alert containing the
                // exception message.
                this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "error", "alert('" + ex.Message + "');", true);
            }
        }


        [AjaxPro.AjaxMethod]
        /// <summary>
        /// 保存
        /// </summary>
        public string SaveLogSetting(string bakPath, int keepDays, string clearMode, bool takeEffectAfterSave)
        {
            OperationLogBakParaInf param = new OperationLogBakParaInf();
            param.BakPath = bakPath.Trim();
            param.KeepDays = keepDays.ToString().Trim();
            if (keepDays < 1)
                keepDays = 7;
            // clearMode must be a member name of ClearMode; Enum.Parse throws on anything else,
            // and because this happens before the try block, that exception is not turned into
            // "false".
            param.ClearMode = (ClearMode)System.Enum.Parse(typeof(ClearMode), clearMode);

            //saas下用户只能选择定时批处理和退出时批处理
            if (GetDeplymentType() == TPDeployment.DeploymentType.SaaS)
            {
                param.ClearMode = ClearMode.AutoConfirm;
                param.BakPath = string.Empty;
            }

            //ajax若传递空字符串，则会出异常
            if (string.IsNullOrEmpty(param.BakPath))
            {
                param.BakPath = " ";
            }

            try
            {
                // Saves first, then writes the audit log entry, then optionally starts the
                // processing task. An exception in any of these three returns "false", even when
                // the save itself has already succeeded.
                logService.SaveLogParaInf(param);
                logService.AddLog(BringType.System, "SYS", "SYS0203", ResourceHelper.GetResourceValue("SysManage", "SysManage2339"), Status.Success, String.Empty, String.Empty);//日志查询设置 -修改日志查询设置
                if (takeEffectAfterSave)
                {
                    logService.StartRunLogProcessTask();
                }
                return "true";
            }
            catch (Exception)
            {
                return "false";
            }
        }


        private bool CheckUserInput()
        {
            // Single quotes are stripped before the checks. An empty path and an existing
            // directory both pass; otherwise the method tries to create the directory and returns
            // false only if that throws.
            string bakPath = this.txtBakPath.Text.Trim().Replace("'", "");
            if (string.IsNullOrEmpty(bakPath))
            {
                return true;
            }
            if (System.IO.Directory.Exists(bakPath))
            {
                return true;
            }

            try
            {
                System.IO.Directory.CreateDirectory(bakPath);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The radio list posts back automatically (AutoPostBack), so every change of mode comes
        /// through here and re-applies the control states.
        /// </summary>
        protected void radioProcessMethod_SelectedIndexChanged(object sender, EventArgs e)
        {

            this.SetRadioControlStatus();
        }

        /// <summary>
        /// 设置单选按钮控件的是否可用
        /// </summary>
        private void SetRadioControlStatus()
        {
            // Automatic mode (index 0) needs no backup path, so the path box and browse button are
            // disabled and the required-field validator is hidden; any other index enables them
            // again.
            if (this.radioProcessMethod.SelectedIndex == 0)
            {
                this.txtBakPath.Enabled = false;
                this.btnSelectPath.Enabled = false;
                this.btnSelectPath.CssClass = "btn_disabled_50";
                this.RequiredFieldValidator2.Visible = false;
            }
            else
            {
                this.txtBakPath.Enabled = true;
                this.btnSelectPath.Enabled = true;
                this.btnSelectPath.CssClass = "btn_normal";
                this.RequiredFieldValidator2.Visible = true;
            }

        }

    }
}
