/*
 * Lets a user choose the search condition for a message-center rule and stores it in the session.
 * Page_PreLoad builds the controls. Page_Load reads the query string, works out the user's rights,
 * and loads a plan either from the session or from the rule's association record. It then shows
 * either the report search control or the simple search control, and a later step reads whichever
 * one is visible. The AJAX method btnOK_Click writes the chosen plan and its SQL where-clause back
 * to the session under user-scoped keys such as UserID + "_MessageSearchPlan". Page_Load reads
 * those same keys on the next visit, so the setting survives between page loads.
 */
using System;
using System.Data;
using Ufida.T.UIP.Base;
using Ufida.T.UIP.Util;
using AjaxPro;
using Ufida.T.EAP.SearchControl;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.QueryExt.Interface;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SM.UIP;
using System.Text.RegularExpressions;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.RedisMessage.Interface;
using Ufida.T.EAP.Report.DTO;
using Ufida.T.EAP.Report.Interface;
using Ufida.T.BAP.Web.ExceptionHandler;
using Lanmeria.EAP.RWS.Base;
namespace Lanmeria.EAP.RWS.UIP.SM.MessageCenter.SearchPage
{
    /// <summary>
    /// The client-side proxy namespace for the AjaxPro methods on this class (btnOK_Click,
    /// GetTradeKind, GetRptNameList). Page_Load registers the type with RegisterTypeForAjax on each
    /// load.
    /// </summary>
    [AjaxNamespace("MessageSearchPage")]
    public class MessageSearchPage : Ufida.T.EAP.UIP.Base.BasePage
    {
        /// <summary>
        /// Receives an inline script that raises a page alert when no association record exists for
        /// the message object.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblShow = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label() { ID = "lblShow" };
        /// <summary>
        /// Shown by default. SetReportSearchControl hides it and SetSimpleSearch shows it again, so
        /// exactly one of the two search controls ends up visible.
        /// </summary>
        private readonly Ufida.T.EAP.SearchControl.SimpleSearchControl MessageSimpleSearch = new Ufida.T.EAP.SearchControl.SimpleSearchControl()
        {
            ID = "MessageSimpleSearch",
            Align = Lanmeria.EAP.TSystem.Web.UI.WebControls.HorizontalAlign.Center,
            SearchStyle = SearchStyle.Simple,
            Visible = true,
            Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("428px"),
            Height = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("341px")
        };
        /// <summary>
        /// Hidden by default. It only becomes visible through SetReportSearchControl, which runs
        /// when the rule type is SearchMessageSetting.
        /// </summary>
        private readonly Ufida.T.EAP.SearchControl.ReportSearchControl MessageReportSearch = new Ufida.T.EAP.SearchControl.ReportSearchControl()
        {
            ID = "MessageReportSearch",
            Visible = false,
            Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("428px"),
            Height = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("341px")
        };
        /// <summary>
        /// Kept hidden through an inline display:none style in Page_PreLoad. Only its text is
        /// filled from resources.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label online_tip = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label() { ID = "online_tip" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton Button3 = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton() { ID = "Button3" };
        /// <summary>
        /// The client handler's return value decides whether the button posts at all: a false from
        /// OnOkClick() cancels the click on the client.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnOK = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() { ID = "btnOK", OnClientClick = "return OnOkClick();" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton Button1 = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton() { Name = "btCancle", ID = "Button1" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Literal Literal21 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Literal() { ID = "Literal21" };

        /// <summary>
        /// 检索服务类
        /// </summary>
        ISearchService searchService = ServiceFactory.getService() as ISearchService;
        /// <summary>
        /// Set in Page_Load from the current context user. btnOK_Click re-reads it when it is null,
        /// because every session key is prefixed with its UserID.
        /// </summary>
        private Ufida.T.EAP.DataStruct.Context.UserInfo userInfo;
        /// <summary>
        /// 方案对象
        /// </summary>
        private string messageObject = string.Empty;
        /// <summary>
        /// 方案类型
        /// </summary>
        private string messageType = string.Empty;
        /// <summary>
        /// Both flags default to false, so IsReadOnly reports read-only until GetPrivilege grants a
        /// right.
        /// </summary>
        private bool isHasAdd = false;
        private bool isHasUpdate = false;
        private string menuCode = string.Empty;

        private string voucherDTOName = string.Empty;
        private string voucherAssDetailName = string.Empty;
        private string detailAssVoucherName = string.Empty;
        private string detailDTOName = string.Empty;

        /// <summary>
        /// Attaches the fixed controls and fills their captions from the SM and UA global resources
        /// before the load phase runs. Button1 keeps the form name "btCancle", which client code
        /// can use to find it.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(this.lblShow);
            this.AddControls(this.MessageSimpleSearch);
            this.MessageReportSearch.Attributes["align"] = "Center";
            this.AddControls(this.MessageReportSearch);
            this.online_tip.AddStyle("display:none;");
            this.online_tip.Text = this.GetGlobalResourceObject("SM", "MC_SearchGZQOnlineTip");
            this.AddControls(this.online_tip);

            this.Button3.Attributes["class"] = "btn_normal big";
            this.Button3.Value = GetGlobalResourceObject("UA", "btnSetFilter");
            this.AddControls(this.Button3);

            this.btnOK.Attributes["class"] = "btn_normal big";
            this.btnOK.Text = GetGlobalResourceObject("SM", "MC_CommonOK");
            this.AddControls(this.btnOK);

            Button1.Attributes["class"] = "btn_normal big";
            Button1.Value = this.GetGlobalResourceObject("SM", "MC_CommonCancel");

            this.AddControls(this.Button1);
            this.Literal21.Text = GetGlobalResourceObject("SM", "MC_SearchOption");
            this.AddControls(this.Literal21);
        }
        /// <summary>
        /// Queues placeholder-to-text replacements for the client, each pairing an id string with a
        /// resource value. The ids are passed exactly as written, including the first one's
        /// colon-and-comma form. The base call comes last, after every result has been added.
        /// </summary>
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources:SM,MC_SearchOption", Text = GetGlobalResourceObject("SM", "MC_SearchOption") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.SM.MC_Common_Information", Text = GetGlobalResourceObject("SM", "MC_Common_Information") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.SM.SM_SearchMessage_RptTip", Text = GetGlobalResourceObject("SM", "SM_SearchMessage_RptTip") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.SM.SM_WarningMessageSetting_RecentDays", Text = GetGlobalResourceObject("SM", "SM_WarningMessageSetting_RecentDays") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.SM.SM_WarningMessageSetting_CRM_01", Text = GetGlobalResourceObject("SM", "SM_WarningMessageSetting_CRM_01") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.SM.SM_WarningMessageSetting_CRM_02", Text = GetGlobalResourceObject("SM", "SM_WarningMessageSetting_CRM_02") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.SM.MC_XDaysSendByAccPeriod", Text = GetGlobalResourceObject("SM", "MC_XDaysSendByAccPeriod") });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "Resources.SM.MC_XDaysIsIntSendByAccPeriod", Text = GetGlobalResourceObject("SM", "MC_XDaysIsIntSendByAccPeriod") });
            base.Page_LoadComplete(context);
        }
        /// <summary>
        /// 当前设置是否为只读状态
        /// </summary>
        /// <returns></returns>
        bool IsReadOnly
        {
            // Read-only depends on the page mode. With Action exactly "edit" (an ordinal,
            // case-sensitive match) the page is editable only with the Edit right; any other
            // value, or none, needs the Add right. For example, Action=edit with isHasUpdate true
            // gives false, while Action=Edit falls to the Add check.
            get
            {
                bool isEdit = string.Equals(Request.QueryString["Action"], "edit");
                return isEdit ? !(isHasUpdate) : !(isHasAdd);
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Registers this page type so the AjaxPro methods can be called from the browser.
                Utility_RWS.RegisterTypeForAjax(typeof(MessageSearchPage));
                this.userInfo = TPContext.Current.User as UserInfo;
                this.messageObject = Request.QueryString["MessageObject"];
                this.messageType = Request.QueryString["messageRule"];
                this.menuCode = Request.QueryString["menuCode"];
                // Must run after menuCode is read, because the rights are looked up by that menu
                // code.
                this.GetPrivilege();
                //如果已经设置过方案，取配置方案
                if (TPContext.Current.Session[userInfo.UserID + "_MessageSearchPlanID"] != null)
                {
                    // A pending plan ID is turned into a full plan object, stored under the plan
                    // key, and then cleared. The lookup happens once, and later loads use the
                    // stored object.
                    SearchPlanInfo sessionSearchplan = this.searchService.GetSearchPlanInfoByID(TPContext.Current.Session[userInfo.UserID + "_MessageSearchPlanID"].ToString());
                    TPContext.Current.Session[userInfo.UserID + "_MessageSearchPlan"] = sessionSearchplan;
                    TPContext.Current.Session[userInfo.UserID + "_MessageSearchPlanID"] = null;
                }
                // A plan already in the session takes precedence over the database association.
                // The branch below that queries the association record only runs when the session
                // holds no plan.
                if (TPContext.Current.Session[userInfo.UserID + "_MessageSearchPlan"] != null)
                {
                    // The rule type from the query string (compared case-insensitively) picks the
                    // control. SearchMessageSetting uses the report control with group items and
                    // filter items; every other type uses the simple control.
                    if (messageType.Equals("SearchMessageSetting", StringComparison.OrdinalIgnoreCase))
                    {
                        this.MessageReportSearch.SearchPlanControl.SearchPlan = TPContext.Current.Session[userInfo.UserID + "_MessageSearchPlan"] as SearchPlanInfo;
                        this.MessageReportSearch.SearchName = MessageReportSearch.SearchPlanControl.SearchPlan.SearchInfo.Name;
                        SetReportSearchControl();
                        // Filter items come from the session here, not the database, so any edits
                        // made in a previous save are restored.
                        LoadReportFilterItems(GetFilterItemsFromSession());
                    }
                    else
                    {
                        SetSimpleSearch(TPContext.Current.Session[userInfo.UserID + "_MessageSearchPlan"] as SearchPlanInfo);
                    }
                }
                else
                {
                    if (messageType.Equals("AlertMessageSetting", StringComparison.OrdinalIgnoreCase))
                    {
                        // For alert rules, the MessageObject value is an enum item key. It is
                        // replaced by that item's Code before the association lookup, so the
                        // filter below uses the code.
                        Ufida.T.EAP.Domains.EnumItem enumItem = (ServiceFactory.getService() as IEnumService).getEnumItem(messageObject);
                        messageObject = enumItem.Code;
                    }

                    //设置检索控件信息前先检查是否已经有设置过检索控件
                    Ufida.T.SM.MessageCenter.Interface.IMessageAssociateInfo service = ServiceFactory.getService() as Ufida.T.SM.MessageCenter.Interface.IMessageAssociateInfo;
                    // Single quotes in the object value are doubled before it goes into the N'...'
                    // literal. For example, ab'c becomes N'ab''c'. A null object becomes an empty
                    // literal, and associatetype is fixed to the literal "931".
                    string filter = $" messageobject=N'{(messageObject ?? string.Empty).Replace("'", "''")}' and associatetype=N'{"931"}'";
                    Ufida.T.SM.MessageCenter.DTO.MessageAssociateInfoDTO dto = service.FindDTO(filter);

                    // When no association record exists, nothing is bound and only the alert
                    // script is emitted. The simple control stays visible with no plan.
                    if (dto != null)
                    {
                        if (messageType.Equals("SearchMessageSetting", StringComparison.OrdinalIgnoreCase))
                        {
                            SearchPlanInfo info = null;
                            // For object "1565" (case-insensitive), AssociateField is itself the
                            // search plan ID and the plan is flagged for display. Otherwise
                            // AssociateField is a report solution ID: its IdSearchPlan leads to
                            // the plan, and its SearchName labels the control.
                            if (string.Compare(messageObject, "1565", true) == 0)
                            {
                                info = searchService.GetSearchPlanInfoByID(dto.AssociateField);
                                info.IsDisplay = true;
                            }
                            else
                            {
                                ReportSolution reportSolution = (ServiceFactory.getService() as IReportService).GetReportSolution(dto.AssociateField, string.Empty);
                                info = searchService.GetSearchPlanInfoByID(reportSolution.IdSearchPlan.ToString());
                                this.MessageReportSearch.SearchName = reportSolution.SearchName;
                            }
                            this.MessageReportSearch.SearchPlanControl.SearchPlan = info;
                            SetReportSearchControl();
                            // The plan must be assigned and the control set up before this call.
                            // Filter items are then read from the database by plan ID, and they
                            // make the filter control visible again only if rows come back.
                            LoadReportFilterItems(GetFilterItemsFromDB(this.MessageReportSearch.SearchPlanControl.SearchPlan.ID.ToString()));
                        }
                        else
                        {
                            // The AssociateField name is compared in lower case. Other
                            // simple-search rules take the system default plan for that name
                            // instead.
                            if (dto.AssociateField.ToLower() == "sa_saleorderinstallmentplanexecdetailrpt")
                            {
                                string reportId = string.Empty;
                                string tasktype = (ServiceFactory.getService() as Ufida.T.EAP.Portal.Interface.IMessage)
                                    .GetMessageTypeByCode(messageObject);
                                if (!string.IsNullOrEmpty(tasktype))
                                {
                                    // Takes the fourth comma-separated part of the message type
                                    // and pulls the digits after "SolutionID=", ignoring case and
                                    // allowing spaces around the equals sign. For example, a part
                                    // " SolutionID = 42 " yields "42". With no match the group
                                    // value is empty and nothing is bound.
                                    reportId = Regex.Match(tasktype.Split(',')[3], @"SolutionID\s*=\s*(\d+)\s*",
                                            RegexOptions.IgnoreCase)
                                        .Groups[1].Value;
                                    IReportService reportService = ServiceFactory.getService() as IReportService;
                                    if (!string.IsNullOrEmpty(reportId))
                                    {
                                        ReportSolution reportSolution =
                                            reportService.GetReportSolution(reportId, string.Empty);
                                        SearchPlanInfo searchPlanInfo =
                                            searchService.GetSearchPlanInfoByID(reportSolution.IdSearchPlan
                                                .ToString());
                                        // Records the solution's plan ID as the source plan on the
                                        // loaded plan object before it is bound to the simple
                                        // control.
                                        searchPlanInfo.SourcePlanId =
                                            Convert.ToInt32(reportSolution.IdSearchPlan);
                                        SetSimpleSearch(searchPlanInfo);
                                    }
                                }
                            }
                            else
                            {
                                SetSimpleSearch(searchService.GetSystemDefaultSearchPlan(dto.AssociateField,
                                    SearchStyle.Simple));
                            }
                        }
                    }
                    else
                    {
                        // The alert text is built into a script string through the label. This is
                        // the only feedback when the association record is missing.
                        lblShow.Text = "<script language='javascript'>PageAlert('" +
                                       ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_SearchPlanSetting") +
                                       "');</script>";
                    }
                }
                // Runs after the visible control has been chosen, so the disabling acts on the
                // controls that were just bound.
                this.SetControlByPrivilege();
                // Visibility decides which control is initialised. The report path first sets the
                // maximum levels of multi-level group fields, then hands its SearchPlanControl to
                // the manager.
                if (this.MessageReportSearch.Visible)
                {
                    this.HandleBaseInfoLevel(this.MessageReportSearch);
                    this.InitSearchControl(MessageReportSearch.SearchPlanControl);
                }
                else
                {
                    this.InitSearchControl(MessageSimpleSearch);
                }
                HelpControl.PutContainer(this.Form, System.Web.HttpContext.Current.Request.Url.ToString());
                MessageCenterHelper.SetNoCachePage();
            }
            catch (Exception ex)
            {
                // Any failure during load, including a missing service result, is shown as a page
                // message instead of an unhandled error page.
                ExceptionHandlerEngine.RenderPageMessage(ex, this);
            }
        }
        /// <summary>
        /// Expects SearchPlanControl.SearchPlan to be set already, because it copies that plan's
        /// GroupItemInfos into the group control after DataBind. It hides the filter, plan manager
        /// and option panels, sets report type "2", and turns the sum row off. The report-specific
        /// adjustment runs last, so its settings override these defaults.
        /// </summary>
        private void SetReportSearchControl()
        {
            MessageReportSearch.DataBind();
            MessageReportSearch.GroupSumItemControl.GroupSumItemCollection = this.MessageReportSearch.SearchPlanControl.SearchPlan.GroupItemInfos;
            MessageReportSearch.GroupSumItemControl.ReportType = "2";
            MessageReportSearch.GroupSumItemControl.IsShowSum = false;
            this.MessageReportSearch.ReportFilterItemControl.Visible = false;
            MessageReportSearch.SearchPlanManager.Visible = false;
            MessageReportSearch.ReportOptionControl.Visible = false;
            this.MessageReportSearch.Visible = true;
            this.MessageSimpleSearch.Visible = false;
            SetReportSearchControl_ForARAP_CustomerAccountRpt();
        }

        /// <summary>
        /// 信控分析预警，只显示应收账款对账单中的合计行，不显示应收账款对账单中的分组。
        /// </summary>
        private void SetReportSearchControl_ForARAP_CustomerAccountRpt()
        {
            // Acts only when a plan and its SearchInfo exist and the search name matches
            // ARAP_CustomerAccountRpt (culture-aware, case-insensitive). In that case it turns the
            // sum row back on and sets display style 1.
            if (this.MessageReportSearch.SearchPlanControl.SearchPlan != null
                && this.MessageReportSearch.SearchPlanControl.SearchPlan.SearchInfo != null
                && this.MessageReportSearch.SearchPlanControl.SearchPlan.SearchInfo.Name.Equals("ARAP_CustomerAccountRpt", StringComparison.CurrentCultureIgnoreCase))
            {
                this.MessageReportSearch.GroupSumItemControl.IsShowSum = true;
                this.MessageReportSearch.GroupSumItemControl.ReportOptionControl.DisplayStyle = 1;
            }
        }

        /// <summary>
        /// The plan is bound before the visibility swap, and the report control is hidden, so later
        /// visibility checks pick the simple control.
        /// </summary>
        private void SetSimpleSearch(SearchPlanInfo searchPlanInfo)
        {
            this.MessageSimpleSearch.SearchPlan = searchPlanInfo;
            this.MessageSimpleSearch.DataBind();
            this.MessageReportSearch.Visible = false;
            this.MessageSimpleSearch.Visible = true;

        }

        /// <summary>
        /// 根据权限设置控件
        /// </summary>
        private void SetControlByPrivilege()
        {
            // The control to disable is chosen by rule type, not by which control is visible. OK
            // and the filter button are disabled in both cases.
            if (this.IsReadOnly)
            {
                if (this.messageType.Equals("SearchMessageSetting", StringComparison.OrdinalIgnoreCase))
                {
                    this.MessageReportSearch.SearchPlanControl.Enabled = false;
                    this.MessageReportSearch.GroupSumItemControl.Enabled = false;
                }
                else
                {
                    this.MessageSimpleSearch.Enabled = false;
                }
                this.btnOK.Enabled = false;
                Button3.Disabled = true;
            }
        }
        /// <summary>
        /// 获取权限
        /// </summary>
        private void GetPrivilege()
        {
            // Once the current user's data source has carried its period, both rights are forced
            // off, so the page is always read-only. Otherwise Add and Edit are checked against
            // menuCode. The current user is read here directly rather than from the field.
            IAccount accountService = ServiceFactory.getService() as IAccount;
            UserInfo userInfo = TPContext.Current.User as UserInfo;
            if (accountService.IsCarryPerioded(userInfo.DataSource))
            {
                this.isHasAdd = false;
                this.isHasUpdate = false;
                return;
            }
            else
            {
                Ufida.T.EAP.Privilege.Interface.IHoldFunctionAuthService holdFunAuthService = ServiceFactory.getService() as Ufida.T.EAP.Privilege.Interface.IHoldFunctionAuthService;
                this.isHasAdd = holdFunAuthService.IsHasAuth(string.Empty, menuCode, "Add");
                this.isHasUpdate = holdFunAuthService.IsHasAuth(string.Empty, menuCode, "Edit");
            }
        }
        /// <summary>
        /// 确定按钮事件处理
        /// </summary>
        [AjaxPro.AjaxMethod()]
        public Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext btnOK_Click()
        {
            // AjaxPro entry point. ProcessPostData creates the load context and passes it to the
            // protected overload, and the resulting context (scripts, or code and message) is
            // returned to the browser.
            return base.ProcessPostData(ctx => { this.btnOK_Click(ctx); });
        }

        protected Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext btnOK_Click(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            try
            {
                // A missing user means the page state was not rebuilt by Page_Load; the user is
                // re-read and a logged-out session raises a session error before anything is
                // saved.
                if (userInfo == null)
                {
                    this.userInfo = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo;
                    if (!userInfo.IsLogin)
                        throw new Ufida.T.EAP.ErrorInfo.SessionException();
                }
                {
                    // Uses the same rule-type test as Page_Load, so the control that was filled on
                    // load is the one read here. The report path saves only when a plan exists,
                    // and first copies the user's group settings from the control back onto the
                    // plan.
                    if (messageType.Equals("SearchMessageSetting", StringComparison.OrdinalIgnoreCase))
                    {
                        if (MessageReportSearch.SearchPlanControl.SearchPlan != null)
                        {
                            MessageReportSearch.SearchPlanControl.SearchPlan.GroupItemInfos = MessageReportSearch.GroupSumItemControl.GroupSumItemCollection;
                            Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo searchPlanInfo = this.MessageReportSearch.SearchPlanControl.SearchPlan;
                            // OldPlanId is written only when it is absent or null, so the first
                            // save records the plan's ID and later saves keep that first value.
                            if (!searchPlanInfo.Attributes.ContainsKey("OldPlanId") 
                                || searchPlanInfo.Attributes["OldPlanId"] == null)
                            {
                                searchPlanInfo.Attributes["OldPlanId"] = searchPlanInfo.ID;
                            }
                            TPContext.Current.Session[userInfo.UserID + "_MessageSearchPlan"] = searchPlanInfo;

                            // Stores the where-clause built by the control next to the plan, under
                            // the same user-scoped key prefix.
                            TPContext.Current.Session[userInfo.UserID + "_MessageSearchSql"] = this.MessageReportSearch.SearchPlanControl.SearchPlanSQLWhere;
                            DataTable dt = this.MessageReportSearch.ReportFilterItemControl.ReportFilterItems;
                            // Filter items are stored only when the table has rows, so an empty
                            // table leaves the previous session value in place.
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                UpdateSessionFilterItems(dt);
                            }

                        }
                    }
                    else
                    {
                        Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo searchPlanInfo = this.MessageSimpleSearch.SearchPlan;
                        // Unlike the report path, the simple path overwrites OldPlanId with the
                        // current plan ID on every save.
                        searchPlanInfo.Attributes["OldPlanId"] = searchPlanInfo.ID;
                        TPContext.Current.Session[userInfo.UserID + "_MessageSearchPlan"] = searchPlanInfo;
                        TPContext.Current.Session[userInfo.UserID + "_MessageSearchSql"] = this.MessageSimpleSearch.SearchPlanSQLWhere;
                    }
                }
                // The success alert is registered as a startup script, and the page's collected
                // scripts are returned in context.Data for the client to run.
                string script = "PageAlert('" + ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_SettingSuccess") + "')";
                this.ClientScript.RegisterStartupScript(GetType(), string.Empty, script);
                context.Data = this.Page.ClientScript.Scripts;

            }
            catch (Exception ex)
            {
                UIPLogManager.Log(ex.Message + Environment.NewLine + ex.StackTrace);
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                // On any failure the error is logged and handled, then code "999" and the
                // exception message are returned so the client can tell failure from success.
                context.Code = "999";
                context.Message = ex.Message;
            }
            return context;
        }


        /// <summary>
        /// 根据预警ID获取检索方案
        /// </summary>
        /// <param name="idMessageRule"></param>
        /// <returns></returns>
        private SearchPlanInfo GetSearchPlanInfo(string idMessageRule)
        {
            return null;
        }

        /// <summary>
        /// 设置多级分组字段的最大级次
        /// </summary>
        /// <param name="searchControl"></param>
        private void HandleBaseInfoLevel(ReportSearchControl searchControl)
        {
            // Group items marked as multi-level get their maximum level from the base-info type
            // matched by a substring of the lower-cased field name. The checks run in order and
            // the first match wins; unmatched fields keep level 1. For example,
            // "customerclassname" matches "customerclass" and uses PartnerClassDTO, while
            // "departmentcode" uses DepartmentDTO.
            var dbBaseInfo = ServiceFactory.getService() as IGetMaxLevelOfBaseInfo;
            GroupItemInfoCollection groupItems = searchControl.GroupSumItemControl.GroupSumItemCollection;
            if (groupItems != null)
            {
                foreach (var item in groupItems)
                {
                    if (item.IsMutiLevelGroup)
                    {
                        int MaxLevel = 1;
                        if (item.FieldName.ToLower().Contains("account"))
                        {
                            MaxLevel = dbBaseInfo.GetMaxLevel("AccountDTO");
                        }
                        else if (item.FieldName.ToLower().Contains("department"))
                        {
                            MaxLevel = dbBaseInfo.GetMaxLevel("DepartmentDTO");
                        }
                        else if (item.FieldName.ToLower().Contains("district"))
                        {
                            MaxLevel = dbBaseInfo.GetMaxLevel("DistrictDTO");
                        }
                        else if (item.FieldName.ToLower().Contains("expenseitem"))
                        {
                            MaxLevel = dbBaseInfo.GetMaxLevel("ExpenseItemDTO");
                        }
                        else if (item.FieldName.ToLower().Contains("income"))
                        {
                            MaxLevel = dbBaseInfo.GetMaxLevel("IncomeDTO");
                        }
                        else if (item.FieldName.ToLower().Contains("inventoryclass"))
                        {
                            MaxLevel = dbBaseInfo.GetMaxLevel("InventoryClassDTO");
                        }
                        else if (item.FieldName.ToLower().Contains("partnerclass")
                             || item.FieldName.ToLower().Contains("venderclass")
                             || item.FieldName.ToLower().Contains("vendorclass")
                             || item.FieldName.ToLower().Contains("customerclass"))
                        {
                            MaxLevel = dbBaseInfo.GetMaxLevel("PartnerClassDTO");
                        }
                        else if (item.FieldName.ToLower().Contains("inventorylocation"))
                        {
                            MaxLevel = dbBaseInfo.GetMaxLevel("InventoryLocationDTO");
                        }
                        else if (item.FieldName.ToLower().Contains("rdstyle")
                            || item.FieldName.ToLower().Contains("receivestyle")
                            || item.FieldName.ToLower().Contains("salestyle")
                            || item.FieldName.ToLower().Contains("dispatchstyle"))
                        {
                            MaxLevel = dbBaseInfo.GetMaxLevel("RdStyleDTO");
                        }
                        else if (item.FieldName.ToLower().Contains("cashflowitemclass"))
                        {
                            MaxLevel = dbBaseInfo.GetMaxLevel("CashFlowItemClassDTO");
                        }
                        else if (item.FieldName.ToLower().Contains("commonsummaryclass"))
                        {
                            MaxLevel = dbBaseInfo.GetMaxLevel("CommonSummaryClassDTO");
                        }
                        item.MaxGroupLevel = MaxLevel;
                    }
                }
            }
        }

        /// <summary>
        /// 初始化检索控件
        /// </summary>
        /// <param name="ctr"></param>
        private void InitSearchControl(SearchPlanControl ctr)
        {
            // The manager is always built in simple style, even for the report control's
            // SearchPlanControl, and is then passed on for script registration.
            Ufida.T.BAP.Web.Manager.SearchControlManager searchManager = new Ufida.T.BAP.Web.Manager.SearchControlManager(ctr, SearchStyle.Simple);
            this.RegisterJs(searchManager);
        }


        /// <summary>
        /// 注册检索方案对应的js
        /// </summary>
        /// <param name="SearchManager"></param>
        private void RegisterJs(Ufida.T.BAP.Web.Manager.SearchControlManager SearchManager)
        {
            try
            {
                // The search name comes from the simple control's PlanName or from the report
                // plan's SearchInfo.Name, whichever control is visible. The config helper maps
                // that name to a script path, and an empty result registers nothing.
                string searchname = string.Empty;
                if (this.MessageSimpleSearch.Visible)
                {
                    searchname = this.MessageSimpleSearch.SearchPlan.PlanName;
                }
                else if (this.MessageReportSearch.Visible)
                {
                    searchname = this.MessageReportSearch.SearchPlanControl.SearchPlan.SearchInfo.Name;
                }
                string jspath = MessageConfigHelper.GetMessageSearchJs(searchname);
                if (!string.IsNullOrEmpty(jspath))
                {
                    // Registered under the fixed key "js", so at most one message-search script
                    // include is emitted per page.
                    this.Page.ClientScript.RegisterClientScriptInclude("js", this.ResolveUrl("~/" + jspath));
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so a plan without a name or script does not stop the
                // page from loading.
                UIPLogManager.Log(ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        [AjaxPro.AjaxMethod()]
        public string GetTradeKind()
        {
            // AJAX helper that returns the value of the "TradeKind" account option to client code.
            Ufida.T.SM.AccountOption.Interface.IAccountOptionService accountService = ((ServiceFactory.getService()) as Ufida.T.SM.AccountOption.Interface.IAccountOptionService);
            string TradeKind = accountService.GetAccountInfo("TradeKind").Value;
            return TradeKind;
        }
        private DataTable GetFilterItemsFromSession()
        {
            // Filter items are stored per user, under UserID + "_MessageFilterItems", by
            // UpdateSessionFilterItems.
            return TPContext.Current.Session[this.userInfo.UserID + "_MessageFilterItems"] as DataTable;
        }
        private DataTable GetFilterItemsFromDB(string planID)
        {
            IReportFilterItem reportFilterItemService = ServiceFactory.getService() as IReportFilterItem;
            return reportFilterItemService.GetReportFilterItems(planID);
        }
        private void UpdateSessionFilterItems(DataTable dt)
        {
            TPContext.Current.Session[this.userInfo.UserID + "_MessageFilterItems"] = dt;
        }
        /// <summary>
        /// A null or empty table returns early and leaves the filter control hidden, as
        /// SetReportSearchControl left it.
        /// </summary>
        private void LoadReportFilterItems(DataTable dt)
        {
            if (dt == null || dt.Rows.Count == 0)
                return;
            MessageReportSearch.ReportFilterItemControl.ReportFilterItems = dt;
            MessageReportSearch.ReportFilterItemControl.Visible = true;
        }

        /// <summary>
        /// 获取预警管理方案代码
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public System.Collections.Generic.List<string> GetRptNameList()
        {
            // Returns the lower-cased codes of every search-message setting row. Rows with null,
            // DBNull or blank codes are skipped, and duplicates are kept.
            System.Collections.Generic.List<string> lst = new System.Collections.Generic.List<string>();
            var searchMsg = ServiceFactory.getService() as Ufida.T.SM.MessageCenter.Interface.ISearchMessageRule;
            System.Data.DataTable searchMsgSetting = searchMsg.GetSearchMsgSetting();
            foreach (System.Data.DataRow row in searchMsgSetting.Rows)
            {
                if (row["code"] != null && !string.IsNullOrWhiteSpace(row["code"].ToString()))
                {
                    lst.Add(row["code"].ToString().ToLower());
                }
            }

            return lst;
        }
    }
}
