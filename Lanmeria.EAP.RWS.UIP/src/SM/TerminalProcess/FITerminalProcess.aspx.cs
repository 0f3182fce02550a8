/*
 * Drives a web page for running and reversing period-end processing of the "FI" module for one
 * marketing organisation. Page_PreLoad builds the controls and Page_Load fills the period labels,
 * year list, organisation list and period grid. The AjaxPro callbacks SelectedChanged and Refresh
 * rerun both steps on a new page instance and send back the rebuilt grid and period texts.
 * FITerminalProcessCheck screens a request and returns a status code. TerminalProcess and
 * UnTerminalProcess then claim a mutex keyed by the task id in the page URL and start the work
 * through an asynchronous service proxy, which GetState polls. LogoutMutext and ClearMutexAsClose
 * release the mutex entries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.RWS.Base;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.EAP.Aop.Server;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Data;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.SM.Pubdoc.Interface;
using Ufida.T.SM.VoucherSetting.Interface;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.SM.PeriodSetting.Interface;
using Ufida.T.SM.PeriodSetting.DTO;
using Ufida.T.SM.FunctionEnableSetting.Interface;
using Ufida.T.BAP.Util;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.DTOAndExcelTransfer;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.UIP.TerminalProcess;
using Ufida.T.Util.CommonFun.AOP;
using Ufida.T.BAP.Base.TerminalProcess;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.SM.Interface;
using Ufida.T.SM.TerminalProcess.Interface;
using Ufida.T.SM.CommonInterface;
using Ufida.T.EAP.CommonDTO;
using Ufida.T.EAP.Log;
using Ufida.T.EAP.Aop.Server.Context;
using Ufida.T.SM.AccountInfo.Interface;
using Ufida.T.EAP.Aop.Server.Services;

namespace Lanmeria.EAP.RWS.UIP.SM.TerminalProcess
{
    /// <summary>
    /// The AjaxPro namespace is the name under which client script reaches the methods marked
    /// AjaxMethod below.
    /// </summary>
    [AjaxPro.AjaxNamespace("CommonPage_TerminalProcess_FITerminalProcess")]
    public class FITerminalProcess : TerminalProcessController
    {
        /// <summary>
        /// Carries "true" or "false" to client script, set at the end of Page_Load from the ledger
        /// and standard-account enable periods.
        /// </summary>
        private readonly HiddenField IsOpenGLWinHidden;
        private readonly Label lblYear;
        private readonly Label lblMarketOrg;
        private readonly DropDownList ddlYear;
        private readonly DropDownList ddlMarketOrg;
        private readonly Label lblFirstNoTerminalPeriod;
        private readonly Label lblLastTerminalPeriod;
        private readonly Ufida.T.EAP.WebControls.Grid.TongGrid gridPeriodData;
        private readonly CheckBox chkIsAuto;
        private readonly Label lblBack;
        private readonly Label lblBackTips;
        private readonly Button btnRefresh;
        private readonly Button btnUnTerminalProcess;
        private readonly Button btnTerminalProcess;
        private readonly Button btnExit;

        /// <summary>
        /// Function code used for the privilege check, the operation log, mutex registration and
        /// mutex clearing.
        /// </summary>
        string MenuCode = "SYS3151";

        /// <summary>
        /// Service proxies are resolved once per page instance as fields, so each AjaxPro callback
        /// instance gets its own set.
        /// </summary>
        IVoucherTypeService voucherTypeService = ServiceFactory
            .getService(typeof(IVoucherTypeService)) as IVoucherTypeService;
        IPeriodService periodService = ServiceFactory
            .getService(typeof(IPeriodService)) as IPeriodService;
        IAccountOptionService accountOptionService = ServiceFactory
            .getService(typeof(IAccountOptionService)) as IAccountOptionService;
        IFunctionEnable functionEnable = ServiceFactory
               .getService(typeof(IFunctionEnable)) as IFunctionEnable;

        #region private IO
        Ufida.T.AA.Interface.IMarketingOrganService marketingOrganService = ServiceFactory
            .getService(typeof(Ufida.T.AA.Interface.IMarketingOrganService)) as Ufida.T.AA.Interface.IMarketingOrganService;

        /// <summary>
        /// -1 means no organisation chosen yet; Page_Load and the callbacks replace it with a real
        /// id (at least 1) before any period lookup.
        /// </summary>
        int _selectedMarketingOrganId = -1;

        #endregion

        /// <summary>
        /// Only creates the controls with fixed IDs and sizes; texts and grid columns are added
        /// later in Page_PreLoad. The OnClientClick handlers end in "return false" so clicking runs
        /// client script and never posts the form.
        /// </summary>
        public FITerminalProcess()
        {
            IsOpenGLWinHidden = new HiddenField() { ID = "IsOpenGLWinHidden" };
            lblYear = new Label() { ID = "lblYear", Width = new Unit("42px"), Height = new Unit("17px") };
            lblMarketOrg = new Label() { ID = "lblMarketOrg", Width = new Unit("45px"), Height = new Unit("17px") };
            ddlYear = new DropDownList() { ID = "ddlYear", Width = new Unit("60px"), AutoPostBack = true };
            ddlMarketOrg = new DropDownList() { ID = "ddlMarketOrg", Width = new Unit("120px"), AutoPostBack = true };
            lblFirstNoTerminalPeriod = new Label() { ID = "lblFirstNoTerminalPeriod", Width = new Unit("125px") };
            lblLastTerminalPeriod = new Label() { ID = "lblLastTerminalPeriod", Width = new Unit("132px") };
            gridPeriodData = new Ufida.T.EAP.WebControls.Grid.TongGrid()
            {
                ID = "gridPeriodData",
                Height = new Unit("391px"),
                AllowSorting = false
            };
            ((WebControl)gridPeriodData).Width = new Unit("399px");
            // The grid as a whole is editable, but each column added in Page_PreLoad is ReadOnly.
            gridPeriodData.ReadOnly = false;
            gridPeriodData.ShowPopToolBar = false;
            chkIsAuto = new CheckBox() { ID = "chkIsAuto", Checked = false };
            lblBack = new Label() { ID = "lblBack" };
            lblBackTips = new Label() { ID = "lblBackTips", Visible = false };
            btnRefresh = new Button() { CssClass = "btn_normal big", ID = "btnRefresh", UseSubmitBehavior = false };
            btnUnTerminalProcess = new Button() { CssClass = "btn_normal big", ID = "btnUnTerminalProcess", OnClientClick = "UnProcess();return false;", UseSubmitBehavior = false };
            btnTerminalProcess = new Button() { CssClass = "btn_normal big", ID = "btnTerminalProcess", Text = "下一步", OnClientClick = "Process();return false;", UseSubmitBehavior = false };
            btnExit = new Button() { CssClass = "btn_normal big", ID = "btnExit", OnClientClick = "Cancel();return false;", UseSubmitBehavior = false };
        }

        #region 页面事件
        /// <summary>
        /// Adds every control to the page and defines the four grid columns. The callbacks call
        /// this again on their fresh page instance, so it must stay safe to run once per instance.
        /// Column names must match the DataTable columns that InitGridData binds.
        /// </summary>
        protected override void Page_PreLoad()
        {
            // 控件初始化
            this.AddControls(this.IsOpenGLWinHidden);
            this.lblYear.Text = GetGlobalResourceObject("SM", "FITerminalProcess_lblYearResource1");
            this.AddControls(this.lblYear);
            this.lblMarketOrg.Text = "机构:";
            this.AddControls(this.lblMarketOrg);
            this.AddControls(this.ddlYear);
            this.AddControls(this.ddlMarketOrg);
            this.AddControls(this.lblFirstNoTerminalPeriod);
            this.AddControls(this.lblLastTerminalPeriod);
            this.gridPeriodData.Columns.Add(new Ufida.T.EAP.WebControls.Grid.TongColumn()
            {
                ColumnName = "currentperiod",
                Width = new Unit("60px"),
                ReadOnly = true,
                AllowZero = true,
                MaxValue = "",
                MinValue = "",
                MLength = 0,
                Name = "currentperiod",
                RefDataSource = "",
                RefLinkField = "",
                DataType = "System.Int32",
                HorizontalAlign = HorizontalAlign.Center,
                HeaderText = GetGlobalResourceObject("SM", "FITerminalProcess_TongColumnResource1"),
                Title = GetGlobalResourceObject("SM", "FITerminalProcess_TongColumnResource1"),
            });
            this.gridPeriodData.Columns.Add(new Ufida.T.EAP.WebControls.Grid.TongColumn()
            {
                ColumnName = "begindate",
                ReadOnly = true,
                Width = new Unit("110px"),
                HorizontalAlign = HorizontalAlign.Center,
                DataType = "System.DateTime",
                AllowZero = true,
                MaxValue = "",
                MinValue = "",
                MLength = 0,
                Name = "begindate",
                HeaderText = GetGlobalResourceObject("SM", "FITerminalProcess_TongColumnResource2"),
                Title = GetGlobalResourceObject("SM", "FITerminalProcess_TongColumnResource2"),
            });
            this.gridPeriodData.Columns.Add(new Ufida.T.EAP.WebControls.Grid.TongColumn()
            {
                ColumnName = "enddate",
                ReadOnly = true,
                Width = new Unit("110px"),
                HorizontalAlign = HorizontalAlign.Center,
                DataType = "System.DateTime",
                MaxValue = "",
                MinValue = "",
                MLength = 0,
                Name = "enddate",
                HeaderText = GetGlobalResourceObject("SM", "FITerminalProcess_TongColumnResource3"),
                Title = GetGlobalResourceObject("SM", "FITerminalProcess_TongColumnResource3"),
            });
            // Declared as a string column because InitGridData turns the numeric state into
            // display text before binding.
            this.gridPeriodData.Columns.Add(new Ufida.T.EAP.WebControls.Grid.TongColumn()
            {
                ColumnName = "FiTerminalState",
                ReadOnly = true,
                Width = new Unit("100px"),
                AllowZero = true,
                DataType = "System.String",

                HorizontalAlign = HorizontalAlign.Center,
                MaxValue = "",
                MinValue = "",
                MLength = 0,
                Name = "FiTerminalState",
                AllowSorting = true,
                HeaderText = GetGlobalResourceObject("SM", "FITerminalProcess_TongColumnResource4"),
                Title = GetGlobalResourceObject("SM", "FITerminalProcess_TongColumnResource4")
            });
            this.AddControls(this.gridPeriodData);
            this.chkIsAuto.Text = GetGlobalResourceObject("SM", "FITerminalProcess_chkIsAutoResource1");
            this.AddControls(this.chkIsAuto);
            this.AddControls(this.lblBack);
            this.AddControls(this.lblBackTips);
            // The refresh button is rendered but hidden with display:none, so it stays in the page
            // without showing to the user.
            this.btnRefresh.AddStyle("display:none");
            this.AddControls(this.btnRefresh);
            this.btnUnTerminalProcess.Text = GetGlobalResourceObject("SM", "FITerminalProcess_btnCancelResource1");
            this.AddControls(this.btnUnTerminalProcess);
            this.AddControls(this.btnTerminalProcess);
            this.btnExit.Text = GetGlobalResourceObject("SM", "FITerminalProcess_btnExitResource1");
            this.AddControls(this.btnExit);
        }

        /// <summary>
        /// Swaps the placeholder title element for the localized page title, then lets the base
        /// class finish its load-complete work.
        /// </summary>
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "Resources:SM,SM_FITerminalProcess_Title",
                Text = GetGlobalResourceObject("SM", "SM_FITerminalProcess_Title")
            });
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Fills labels and lists on each request and chooses the organisation. On a first request
        /// it also picks the first open year and binds the grid. The callbacks call it directly
        /// with a PageLoadContext as sender and null args. Any exception goes to HandleException
        /// instead of escaping.
        /// </summary>
        protected void Page_Load(Object sender, EventArgs e)
        {
            try
            {
                Ufida.T.UIP.Util.HelpControl.PutContainer(Form, System.Web.HttpContext.Current.Request.Url.ToString());
                // An expiry of -1 makes the response already expired, so the browser fetches the
                // page again instead of reusing a cached copy.
                Response.Expires = -1;
                // Registration lets client script call the AjaxMethod members of this class.
                AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(FITerminalProcess));

                // 初始化页面按钮状态
                bool validateResult = Ufida.T.UIP.UAUIPrivilige.UAUIPriviligeControl.HavePrevilige(MenuCode, "Operation");
                // Without the "Operation" privilege on MenuCode, both the process and cancel
                // buttons are hidden.
                btnTerminalProcess.Visible = validateResult;
                btnUnTerminalProcess.Visible = validateResult;

                // 分销区域禁止期末处理
                if (IsDechRds())
                {
                    this.lblBack.Visible = false;
                    this.lblBackTips.Visible = true;
                }

                // 获取当前会计月
                int currentMarketOrgId = 1;

                // Runs only while no organisation is set. The fallback is 1, replaced by the
                // user's current marketing organisation when the session user has one. The
                // callbacks set the field before calling this method, so their value is kept.
                if (_selectedMarketingOrganId < 1)
                {
                    _selectedMarketingOrganId = 1;

                    UserInfo userInfo = TPContext.Current.User as UserInfo;

                    if (userInfo != null && userInfo.CurrentMarketOrg != null)
                    {
                        currentMarketOrgId = Convert.ToInt32(userInfo.CurrentMarketOrg.ID);
                        _selectedMarketingOrganId = currentMarketOrgId;
                    }
                }

                PeriodDTO noTerminalPeriodDTO = periodService.GetFirstNoTerminalPeriodByMarketOrg("FI", _selectedMarketingOrganId);
                PeriodDTO latestTerminalPeriodDTO = periodService.GetLatestTerminalPeriodByMarketingOrgan("FI", _selectedMarketingOrganId);

                // A null result or year 0 means no period exists in that state, and a fixed
                // message is shown. Otherwise the label reads prefix + year + "." + period padded
                // to two digits, so period 3 of year 10 shows as "10.03".
                if (noTerminalPeriodDTO == null || noTerminalPeriodDTO.CurrentYear == 0)
                {
                    this.lblFirstNoTerminalPeriod.Text = GetGlobalResourceObject("SM", "FITerminalProcess_Text_000001").ToString();
                }
                else
                {
                    this.lblFirstNoTerminalPeriod.Text = GetGlobalResourceObject("SM", "FITerminalProcess_Text_000002").ToString() + noTerminalPeriodDTO.CurrentYear.ToString()
                        + "." + noTerminalPeriodDTO.CurrentPeriod.ToString().PadLeft(2, '0');
                }

                if (latestTerminalPeriodDTO == null || latestTerminalPeriodDTO.CurrentYear == 0)
                {
                    this.lblLastTerminalPeriod.Text = GetGlobalResourceObject("SM", "FITerminalProcess_Text_000004").ToString();
                }
                else
                {
                    this.lblLastTerminalPeriod.Text = GetGlobalResourceObject("SM", "FITerminalProcess_Text_000003").ToString() + latestTerminalPeriodDTO.CurrentYear.ToString()
                + "." + latestTerminalPeriodDTO.CurrentPeriod.ToString().PadLeft(2, '0');
                }

                // The year list is rebound below, which resets the selection. The index taken
                // first is restored afterwards, so a year the user picked survives the rebinding.
                int userIndex = this.ddlYear.SelectedIndex;
                ViewState.Add("userIndex", userIndex);

                initDDLYears();
                initDDLMarketOrg();
                this.ddlYear.SelectedIndex = userIndex;


                // The organisation list always shows the chosen organisation and cannot be changed
                // here.
                this.ddlMarketOrg.SelectedValue = _selectedMarketingOrganId.ToString();
                this.ddlMarketOrg.Enabled = false;

                // On the first request the year defaults to the year of the first unprocessed
                // period, or to the first list item when there is none. Only here does Page_Load
                // bind the grid; postbacks and callbacks bind it elsewhere.
                if (!this.IsPostBack)
                {
                    if (noTerminalPeriodDTO != null)
                    {
                        this.ddlYear.SelectedValue = noTerminalPeriodDTO.CurrentYear.ToString();
                    }
                    
                    else
                    {
                        this.ddlYear.SelectedIndex = 0;
                    }
                    InitGridData(int.Parse(this.ddlYear.SelectedValue), _selectedMarketingOrganId);
                }
                AccInformationDTO ledgerAccDTO = functionEnable.GetAccountInfo("", "Ledger");
                bool isEnableLedger = ledgerAccDTO.Value == "1";
                AccInformationDTO stdAccountAccDTO = functionEnable.GetAccountInfo("", "StdAccount");

                bool isEnableStdAccount = stdAccountAccDTO.Value == "1";
                bool multiCurrentOption =(bool) accountOptionService.GetAccValue((Type)null,"IsMultiCurrency");
                // The automatic option is shown only when the account option IsMultiCurrency is on
                // and either the Ledger or the StdAccount function is enabled.
                if (multiCurrentOption && (isEnableLedger || isEnableStdAccount))
                {
                    this.chkIsAuto.Style.Remove("display");
                }
                else
                {
                    this.chkIsAuto.Style.Add("display", "none");
                }

                // In the Midas deployment type, lblBack is hidden whatever IsDechRds decided
                // above.
                if (ServerConstants.GetDeploymentType() == Ufida.T.EAP.DataStruct.Context.TPDeployment.DeploymentType.Midas)
                {
                    this.lblBack.Style.Add("display", "none");
                }

                // && binds tighter than ||, so each clause pairs an enabled function with its
                // enable period. The periods are compared through ToInt, and the hidden field
                // becomes "true" when the enable period is not after the first unprocessed period.
                // TerminalProcess makes the same choice to pick its validation path.
                if ((isEnableLedger && ((ledgerAccDTO.EnablePeriod).ToInt() <= (noTerminalPeriodDTO).ToInt()))
                    || (isEnableStdAccount && stdAccountAccDTO.EnablePeriod.ToInt() <= noTerminalPeriodDTO.ToInt()))
                {
                    IsOpenGLWinHidden.Value = "true";
                }
                else
                {
                    IsOpenGLWinHidden.Value = "false";
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// After the base pre-render, a BasePage helper registers control CSS for this page.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            var bp = new App_Code.BasePage();
            bp.RegCtlCss(this.Page);
        }
        /// <summary>
        /// Rebuilds the year list on every call from the CurrentYear column of the period service's
        /// year table; each item uses the year text as both label and value.
        /// </summary>
        private void initDDLYears()
        {
            UFTable table = periodService.GetYears();
            List<ListItem> items = new List<ListItem>();
            foreach (DataRow row in table.DataTable.Rows)
            {
                string year = row["CurrentYear"].ToString();
                ListItem item = new ListItem()
                {
                    Text = year,
                    Value = year
                };
                items.Add(item);
            }
            ddlYear.DataSource = items;
            ddlYear.DataBind();
        }

        /// <summary>
        /// Lists organisations that are not disabled, with id as value and name as text. An empty
        /// or missing table leaves the list untouched, so the SelectedValue set in Page_Load then
        /// has no item to match. With a single organisation, the label and list are hidden.
        /// </summary>
        private void initDDLMarketOrg()
        {
            UFTable table = marketingOrganService.FindTable("ID,Name", "MarketingOrganDTO.disabled<>1");
            if (table == null || table.DataTable == null
                || table.DataTable.Rows.Count < 1)
            {
                return;
            }

            List<ListItem> items = new List<ListItem>();
            foreach (DataRow row in table.DataTable.Rows)
            {
                string id = row["ID"].ToString();
                string Name = row["Name"].ToString();
                ListItem item = new ListItem()
                {
                    Text = Name,
                    Value = id
                };
                items.Add(item);
            }

            this.ddlMarketOrg.Items.AddRange(items.ToArray());
            this.ddlMarketOrg.DataTextField = "text";
            this.ddlMarketOrg.DataValueField = "value";
            this.ddlMarketOrg.DataBind();
            if (!ServiceFactory.getService<IAccountService>().IsMultiOrgan())
            {
                this.lblMarketOrg.Visible = false;
                this.ddlMarketOrg.Visible = false;
            }
        }

        /// <summary>
        /// Binds the grid to the periods of one year and organisation. The user's DataSource is
        /// passed when set; otherwise an empty string is passed. A null table leaves the grid
        /// unbound.
        /// </summary>
        private void InitGridData(int currentYear, int currentMarketingID)
        {
            string fiNoTermialPeriodProperty = "FiTerminalState";
            DataTable dataTable = null;
            string dataSource = string.Empty;
            if (TPContext.Current.User != null && !string.IsNullOrWhiteSpace(TPContext.Current.User.DataSource))
            {
                dataSource = TPContext.Current.User.DataSource;
            }
          
            UFTable table = periodService.GetPeriodInfoByMarketingOrgan(dataSource, currentYear, currentMarketingID);

            if (table != null && table.DataTable != null)
            {
                dataTable = table.DataTable;
                // A column added by name alone has type string, so it can hold display text
                // whatever type the service gave the original state column.
                dataTable.Columns.Add(fiNoTermialPeriodProperty + "1");
                foreach (DataRow row in dataTable.Rows)
                {
                    // State "0" becomes an empty cell and any other value becomes the UA "Yes"
                    // resource. For example, a row with state 1 shows "Yes" and a row with state 0
                    // shows nothing.
                    if (row[fiNoTermialPeriodProperty].ToString() == "0")
                    {
                        row[fiNoTermialPeriodProperty + "1"] = String.Empty;
                    }
                    else
                    {
                        row[fiNoTermialPeriodProperty + "1"] = GetGlobalResourceObject("UA", "Yes");
                    }
                }
                // Dropping the original column and giving the new one its name keeps the
                // FiTerminalState grid column bound to the text values.
                dataTable.Columns.Remove(fiNoTermialPeriodProperty);
                dataTable.Columns[fiNoTermialPeriodProperty + "1"].ColumnName = fiNoTermialPeriodProperty;

                gridPeriodData.DataSource = dataTable;
                gridPeriodData.DataBind();
            }
        }
        #endregion

        #region 回调
        /// <summary>
        /// 回调：会计年变更
        /// </summary>
        /// <param name="currentYear"></param>
        [AjaxPro.AjaxMethod]
        public Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext SelectedChanged(int currentYear, int marketingOrgId)
        {
            // ProcessPostData supplies the context that the inner method fills and returns to the
            // client.
            return ProcessPostData((ctx) =>
            {
                SelectedChanged_Inner(ctx, currentYear, marketingOrgId);
            });
        }

        /// <summary>
        /// 回调：会计年变更
        /// </summary>
        /// <param name="currentYear"></param>
        private void SelectedChanged_Inner(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext ctx, int currentYear, int marketingOrgId)
        {
            ctx.Code = "0";
            try
            {
                // An id below 1 falls back to 1 and then to the session user's current marketing
                // organisation, when there is one.
                if (marketingOrgId < 1)
                {
                    _selectedMarketingOrganId = 1;

                    UserInfo userInfo = TPContext.Current.User as UserInfo;

                    if (userInfo != null && userInfo.CurrentMarketOrg != null)
                    {
                        _selectedMarketingOrganId = Convert.ToInt32(userInfo.CurrentMarketOrg.ID);
                    }
                }
                else
                {
                    _selectedMarketingOrganId = marketingOrgId;
                }

                // 设置回调时的控件属性
                System.Web.HttpContext.Current.Handler = this.Page;
                this.Page_PreLoad();
                this.Page_Load(ctx, null);

                // Page_Load only binds the grid on a first request, so the callback binds it here
                // with the requested year and id.
                this.InitGridData(currentYear, marketingOrgId);

                var rhr = new Lanmeria.EAP.RWS.Base.Results.ReplaceHtmlResult();
                // The result is filled from the rebuilt grid control, so the client can replace
                // the grid markup.
                rhr.InjectFrom(this.gridPeriodData);

                ctx.Results.Add(rhr);
            }
            catch (Exception ex)
            {
                Ufida.T.UIP.Base.ExceptionHandler.IExceptionHandler exHander = ExceptionHandlerFactory
                    .GetExceptionHandler(ex);
                String errMessage = exHander.GetMessage();
                ctx.Message = errMessage;
                ctx.Code = "999";
            }
            ProcessPeriodText(ctx);
        }

        [AjaxPro.AjaxMethod]
        public Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext Refresh(int currentYear, int marketingOrgId)
        {
            return ProcessPostData((ctx) =>
            {
                Refresh_Inner(ctx, currentYear, marketingOrgId);
            });
        }

        /// <summary>
        /// Same lifecycle replay and grid rebuild as SelectedChanged_Inner, but without a catch, so
        /// an exception leaves before ProcessPeriodText. After adding the grid result it moves the
        /// year list to the first unprocessed year, or to the first item when there is none, and
        /// selects the organisation.
        /// </summary>
        private void Refresh_Inner(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext ctx, int currentYear, int marketingOrgId)
        {
            if (marketingOrgId < 1)
            {
                _selectedMarketingOrganId = 1;

                UserInfo userInfo = TPContext.Current.User as UserInfo;

                if (userInfo != null && userInfo.CurrentMarketOrg != null)
                {
                    _selectedMarketingOrganId = Convert.ToInt32(userInfo.CurrentMarketOrg.ID);
                }
            }
            else
            {
                _selectedMarketingOrganId = marketingOrgId;
            }

            // 设置回调时的控件属性
            System.Web.HttpContext.Current.Handler = this.Page;
            this.Page_PreLoad();
            this.Page_Load(ctx, null);

            this.InitGridData(currentYear, marketingOrgId);

            var rhr = new Lanmeria.EAP.RWS.Base.Results.ReplaceHtmlResult();
            rhr.InjectFrom(this.gridPeriodData);

            ctx.Results.Add(rhr);
            //把会计月调为未期末会计月
            PeriodDTO noTerminalPeriodDTO = periodService.GetFirstNoTerminalPeriodByMarketOrg("FI", marketingOrgId);
            if (noTerminalPeriodDTO != null && noTerminalPeriodDTO.CurrentYear != 0)
            {
                this.ddlYear.SelectedValue = noTerminalPeriodDTO.CurrentYear.ToString();
            }
            else
            {
                this.ddlYear.SelectedIndex = 0;
            }
            this.ddlMarketOrg.SelectedValue = marketingOrgId.ToString();
            ProcessPeriodText(ctx);
        }


        /// <summary>
        /// Builds the same two period texts that Page_Load writes into the labels, for the current
        /// value of _selectedMarketingOrganId. It stores them in a new dictionary under
        /// "NoTerminalPeriodText" and "TerminalPeriodText", replacing any earlier ctx.Data.
        /// </summary>
        private void ProcessPeriodText(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext ctx)
        {
            string NoTerminalPeriodText = "";
            string TerminalPeriodText = "";

            PeriodDTO noTerminalPeriodDTO = periodService.GetFirstNoTerminalPeriodByMarketOrg("FI", _selectedMarketingOrganId);
            PeriodDTO latestTerminalPeriodDTO = periodService.GetLatestTerminalPeriodByMarketingOrgan("FI", _selectedMarketingOrganId);
            if (noTerminalPeriodDTO == null || noTerminalPeriodDTO.CurrentYear == 0)
            {
                NoTerminalPeriodText = GetGlobalResourceObject("SM", "FITerminalProcess_Text_000001").ToString();
            }
            else
            {
                NoTerminalPeriodText = GetGlobalResourceObject("SM", "FITerminalProcess_Text_000002").ToString() + noTerminalPeriodDTO.CurrentYear.ToString()
                    + "." + noTerminalPeriodDTO.CurrentPeriod.ToString().PadLeft(2, '0');
            }

            if (latestTerminalPeriodDTO == null || latestTerminalPeriodDTO.CurrentYear == 0)
            {
                TerminalPeriodText = GetGlobalResourceObject("SM", "FITerminalProcess_Text_000004").ToString();
            }
            else
            {
                TerminalPeriodText = GetGlobalResourceObject("SM", "FITerminalProcess_Text_000003").ToString() + latestTerminalPeriodDTO.CurrentYear.ToString()
            + "." + latestTerminalPeriodDTO.CurrentPeriod.ToString().PadLeft(2, '0');
            }

            Dictionary<string, string> customData = new Dictionary<string, string>();
            customData.Add("NoTerminalPeriodText", NoTerminalPeriodText);
            customData.Add("TerminalPeriodText", TerminalPeriodText);
            ctx.Data = customData;
        }

        /// <summary>
        /// Returns a status code for client script, checked in order: "6" when the session has no
        /// UserInfo, "1" when the account service reports IsCarryPerioded for the user's
        /// DataSource, "2" for the processing case below, "4" or "5" for the cancel case, else "0".
        /// </summary>
        [AjaxPro.AjaxMethod]
        public string FITerminalProcessCheck(bool IsTerminal, int marketingOrgId)
        {
            IAccount accountSrv = ServiceFactory.getService(typeof(IAccount)) as IAccount;
            UserInfo userInfo = SessionStateManager.GetSession<UserInfo>("UserInfo");
            if (userInfo == null)
            {
                return "6";
            }
            if (accountSrv.IsCarryPerioded(userInfo.DataSource))
            {
                return "1";
            }
            if (IsTerminal)
            {
                PeriodDTO currentPeriod = periodService.GetFirstNoTerminalPeriodByMarketOrg("FI", marketingOrgId);
                // A period is packed as year*100+period, so plain integer comparison follows time
                // order. For example, year 10 period 12 gives 1012, which is less than year 11
                // period 1 at 1101.
                int current = currentPeriod.CurrentYear * 100 + currentPeriod.CurrentPeriod;
                AccInformationDTO stockDTO = functionEnable.GetAccountInfo("", "Stock");
                AccInformationDTO idtoDTO = functionEnable.GetAccountInfo("", "StdIERP");
                // Stock counts as enabled when either the Stock or the StdIERP function is on. Its
                // enable period comes from Stock when Stock is on, otherwise from StdIERP, and it
                // is 0 when neither is on.
                bool isEnableStock = stockDTO.Value == "1" || idtoDTO.Value == "1";
                int Stock = isEnableStock ? (stockDTO.Value == "1" ? stockDTO.EnablePeriod.CurrentYear * 100 + stockDTO.EnablePeriod.CurrentPeriod : idtoDTO.EnablePeriod.CurrentYear * 100 + idtoDTO.EnablePeriod.CurrentPeriod) : 0;

                bool IsMultiAccountingOrgan = (ServiceFactory.getService(typeof(IAccountOptionService)) as IAccountOptionService).GetAccountInfo("SYS", "MultiAccountingOrgan").Value == "1";
                // Code "2" applies only outside the multi-accounting-organisation mode. It is
                // returned when stock is enabled, its enable period is not after the current
                // period, and that period's IsBizTerminalClosing is false.
                if (!IsMultiAccountingOrgan)
                {
                    if (isEnableStock && Stock <= current && !currentPeriod.IsBizTerminalClosing)
                    {
                        return "2";
                    }
                }
            }
            else
            {
                PeriodDTO latestTerminalPeriodDTO = periodService.GetLatestTerminalPeriodByMarketingOrgan("FI", marketingOrgId);
                // Cancelling needs a processed period, giving "4" when none exists. That period's
                // FiTerminalState must be exactly 1, otherwise "5" is returned.
                if (latestTerminalPeriodDTO == null || latestTerminalPeriodDTO.CurrentYear == 0)
                {
                    return "4";
                }
                if (latestTerminalPeriodDTO.FiTerminalState != 1)
                {
                    return "5";
                }
            }
            return "0";
        }

        /// <summary>
        /// Starts period-end processing for the first unprocessed period and returns an empty
        /// string, or the mutex message when the mutex cannot be taken. Only MutexException is
        /// caught; other failures propagate to the caller.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public string TerminalProcess(bool isAuto, string url, int marketingOrgId)
        {
            String retMsg = string.Empty;
            // The url must contain '?' followed by a taskid parameter. Parsing starts at the last
            // '?', and anything from a '#' onward is cut from the task id.
            string taskid = HttpUtility.ParseQueryString(url.Substring(url.LastIndexOf('?')))["taskid"];
            if (taskid.Contains("#"))
            {
                taskid = taskid.Substring(0, taskid.IndexOf('#'));
            }
            IMutex mutexSrv = ServiceFactory.getService(typeof(IMutex)) as IMutex;
            try
            {
                // The task's "SYS315101" entry is cleared before the MenuCode function is
                // registered. When registration throws a MutexException, the catch re-registers
                // "SYS315101" for the task, the same pair LogoutMutext restores.
                mutexSrv.ClearMutex(taskid, "SYS315101");
                mutexSrv.RegisterFunction(url, "SYS3151");
                // The listener carries the task id and url into the asynchronous proxy. Its
                // IsOpenGlwindow flag is set below according to the path chosen.
                MyTimeFIListener beforeProcessListener = new MyTimeFIListener();
                beforeProcessListener.taskid = taskid;
                beforeProcessListener.url = url;
                //1、如果启用了总账或标准账务且已到启用期间，则先进行期末校验
                AccInformationDTO ledgerAccDTO = functionEnable.GetAccountInfo("", "Ledger");
                bool isEnableLedger = ledgerAccDTO.Value == "1";

                int Ledger = isEnableLedger ? (ledgerAccDTO.EnablePeriod.CurrentYear * 100 + ledgerAccDTO.EnablePeriod.CurrentPeriod) : 0;

                AccInformationDTO stdAccountAccDTO = functionEnable.GetAccountInfo("", "StdAccount");

                bool isEnableStdAccount = stdAccountAccDTO.Value == "1";

                int StdAccount = isEnableStdAccount ? stdAccountAccDTO.EnablePeriod.CurrentYear * 100 + stdAccountAccDTO.EnablePeriod.CurrentPeriod : 0;

                PeriodDTO currentPeriod = periodService.GetFirstNoTerminalPeriodByMarketOrg("FI", marketingOrgId);
                int current = currentPeriod.CurrentYear * 100 + currentPeriod.CurrentPeriod;
                // The period and options go into the session under fixed keys before the
                // asynchronous call is made.
                TPContext.Current.Session.Add("KEY_FITerminalPeriod", currentPeriod);
                Dictionary<string, bool> conditionsOption = new Dictionary<string, bool>();
                conditionsOption.Add("KEY_IsAutoWriteOffCurr", isAuto);
                TPContext.Current.Session.Add("KEY_FITerminalOption", conditionsOption);
                // If an enabled Ledger or StdAccount has an enable period no later than the
                // current one, only validation runs, with IsOpenGlwindow true. Otherwise
                // processing runs directly and the operation log gets a success entry.
                if (isEnableLedger && Ledger <= current || isEnableStdAccount && StdAccount <= current)
                {
                    beforeProcessListener.IsOpenGlwindow = true;

                    ITerminalProcessService proxy = ServiceFactory.getAyncService(beforeProcessListener) as ITerminalProcessService;
                    proxy.TerminalProcessValidate(true, "FI", currentPeriod, conditionsOption);
                }
                //2、如果未启动账务关闸，则进行期末处理
                else
                {
                    beforeProcessListener.IsOpenGlwindow = false;
                    ITerminalProcessService proxy
                        = ServiceFactory.getAyncService(beforeProcessListener) as ITerminalProcessService;
                    // The success log is written right after the asynchronous call is issued,
                    // without waiting for its result.
                    proxy.TerminalProcess("FI", currentPeriod, conditionsOption);
                    IOperationLogService logSvr = ServiceFactory.getService(typeof(IOperationLogService)) as IOperationLogService;
                    logSvr.AddLog(BringType.WinClient, "SYS3151", "SYS3151", "期末处理", Status.Success, "", "期末处理");
                }
            }
            catch (MutexException mex)
            {
                mutexSrv.RegisterFunctionByTask(url, "SYS315101", taskid);
                retMsg = mex.MutexMessage;
            }
            return retMsg;
        }

        /// <summary>
        /// Logs the MenuCode function out for this url and registers "SYS315101" for the task
        /// again. The url must contain '?' and a taskid parameter, as in TerminalProcess.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public void LogoutMutext(string url)
        {
            string taskid = HttpUtility.ParseQueryString(url.Substring(url.LastIndexOf('?')))["taskid"];
            if (taskid.Contains("#"))
            {
                taskid = taskid.Substring(0, taskid.IndexOf('#'));
            }
            IMutex mutexSrv = ServiceFactory.getService(typeof(IMutex)) as IMutex;
            mutexSrv.LogoutFunction(url, "SYS3151");
            mutexSrv.RegisterFunctionByTask(url, "SYS315101", taskid);
        }

        /// <summary>
        /// Polled by client script for the progress of the asynchronous run. A null state is passed
        /// through as null.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public TerminalProcessState GetState(bool isTerminalProcess)
        {
            ITerminalProcessService proxy = ServiceFactory.getService(typeof(ITerminalProcessService)) as ITerminalProcessService;
            TerminalProcessState state = proxy.GetExcuteState("FI", isTerminalProcess);
            if (state == null)
            {
                return null;
            }
            // The description is the UA resource named by StateCode, or empty when no such
            // resource exists.
            state.StateDescription = GetGlobalResourceObject("UA", state.StateCode) == null ? "" : GetGlobalResourceObject("UA", state.StateCode).ToString();
            state.ExcptionMessage = GetExceptionMessgeByCodes(state.ValidateErrorCodes) + GetExceptionMessgeByMessages(state.ValidateErrorMessages);
            // Messages from the error codes come first, then the raw messages, and newlines become
            // <BR> so the text can be shown as HTML.
            state.ExcptionMessage = state.ExcptionMessage.Replace("\n", "<BR>");
            return state;
        }

        /// <summary>
        /// Reverses processing of the latest processed period. It uses the same mutex steps as
        /// TerminalProcess, but the option key is "isAutoGenerate" and no session entries are
        /// written.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public string UnTerminalProcess(bool isAuto, String url, int marketingOrgId)
        {
            String retMsg = string.Empty;

            // One trailing '#' is removed from the url before the task id is parsed, and the task
            // id is still cut at any '#' inside it.
            if (url.EndsWith("#"))
            {
                url = url.Substring(0, url.Length - 1);
            }
            string taskid = HttpUtility.ParseQueryString(url.Substring(url.LastIndexOf('?')))["taskid"];
            if (taskid.Contains("#"))
            {
                taskid = taskid.Substring(0, taskid.IndexOf('#'));
            }
            IMutex mutexSrv = ServiceFactory.getService(typeof(IMutex)) as IMutex;
            try
            {
                mutexSrv.ClearMutex(taskid, "SYS315101");
                mutexSrv.RegisterFunction(url, "SYS3151");
                ITerminalProcessService proxy = ServiceFactory.getAyncService(
                    new MyTimeFIListener() { taskid =taskid, url= url})
                    as ITerminalProcessService;
                PeriodDTO latestTerminalPeriodDTO = periodService.GetLatestTerminalPeriodByMarketingOrgan("FI", marketingOrgId);

                Dictionary<string, bool> conditionsOption = new Dictionary<string, bool>();
                conditionsOption.Add("isAutoGenerate", isAuto);
                proxy.UnTerminalProcess("FI", latestTerminalPeriodDTO, conditionsOption);
                IOperationLogService logSvr = ServiceFactory.getService(typeof(IOperationLogService)) as IOperationLogService;
                logSvr.AddLog(BringType.WinClient, "SYS3151", "SYS3151", "取消期末处理", Status.Success, "", "取消期末处理");
            }
            catch (MutexException mex)
            {
                mutexSrv.RegisterFunctionByTask(url, "SYS315101", taskid);
                retMsg = mex.MutexMessage;
            }
            return retMsg;
        }

        /// <summary>
        /// Clears both MenuCode and "SYS315101" entries held for requestUrl. It always returns
        /// true.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public bool ClearMutexAsClose(String requestUrl)
        {
            List<String> list = new List<String>();
            var mutextService = (IMutex)ServiceFactory.getService(typeof(IMutex));
            list.Add(MenuCode);
            list.Add("SYS315101");
            mutextService.ClearApplyAsFunctions(requestUrl, list);
            return true;
        }

        /// <summary>
        /// The handler picked for the exception type handles it against this page; Page_Load sends
        /// its errors here.
        /// </summary>
        protected void HandleException(Exception e)
        {
            IExceptionHandler handler = ExceptionHandlerFactory.GetExceptionHandler(e);
            handler.Handle(this);
        }

        /// <summary>
        /// Exposed to client script and also called by Page_Load to switch lblBack for lblBackTips.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public bool IsDechRds()
        {
            IAccountService accountService = ServiceFactory.getService(typeof(IAccountService)) as IAccountService;
            return accountService.IsDechRds();
        }
        #endregion

    }
}
