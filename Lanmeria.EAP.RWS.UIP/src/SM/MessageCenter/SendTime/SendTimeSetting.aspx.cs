/*
 * Lets a user set when a message-center rule sends: at once, every N days, every N weeks on chosen
 * weekdays, or every N months on a given day, with an effective date range and a time of day.
 * Page_PreLoad builds and labels the controls. On the first request Page_Load reads the query
 * string, InitDate fills the controls from a SendTimeRuleDTO, and SetControlByPrivilege then locks
 * them if the user lacks the needed right. The Ajax btnOK_Click reads the controls back through
 * GetBaseData and then GetCycleSettingData, builds a pipe-separated TimeFormat, and stores the DTO
 * in the session under the user ID plus "_SendTimeDTO". The next LoadDTO reads it back from there,
 * and the fields currentDTO, beginDate and endDate carry state between these steps.
 */
using System;
using Lanmeria.EAP.RWS.UIP.App_Code;
using System.Text;
using Ufida.T.SM.MessageCenter.Interface;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SM.MessageCenter.DTO;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.Aop;
using System.Data;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.BAP.Web.ExceptionHandler;
using Ufida.T.SM.UIP;
using AjaxPro;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base;
using System.Collections.Generic;
using Ufida.T.EAP.Privilege.Interface;

namespace Lanmeria.EAP.RWS.UIP.SM.MessageCenter.SendTime
{
    /// <summary>
    /// 发送时间设置
    /// </summary>
    [AjaxNamespace("SendTimeSetting")]
    public class SendTimeSetting : PageAspx
    {

        #region 控件

        /// <summary>
        /// Controls are created in code with fixed IDs rather than declared in markup, and
        /// Page_PreLoad adds each one to the page.
        /// </summary>
        private readonly Label lblShow = new Label { ID = "lblShow" };
        private readonly RadioButton rdoNow = new RadioButton { ID = "rdoNow", GroupName = "sendTimeSetting" };
        private readonly Literal Literal9 = new Literal { ID = "Literal9" };
        private readonly Label weixinTip = new Label { ID = "weixinTip" };
        private readonly Literal Literal7 = new Literal { ID = "Literal7" };
        private readonly Literal Literal1 = new Literal { ID = "Literal1" };
        /// <summary>
        /// Both date pickers call the client function DateValueChanged() when their value changes.
        /// </summary>
        private readonly DateDropDown dddBeginDate = new DateDropDown { ID = "dddBeginDate", OnValueChange = "DateValueChanged();", Width = new Unit("163px"), Height = new Unit("20px") };
        private readonly Literal Literal19 = new Literal { ID = "Literal19" };
        private readonly DateDropDown dddEndDate = new DateDropDown { ID = "dddEndDate", OnValueChange = "DateValueChanged();", Width = new Unit("163px"), Height = new Unit("20px") };
        private readonly Literal Literal20 = new Literal { ID = "Literal20" };
        /// <summary>
        /// Send-every-N-days is the radio checked by default, so a new rule with no stored DTO
        /// starts as a daily rule with an interval of 1.
        /// </summary>
        private readonly RadioButton rdoByDay = new RadioButton { ID = "rdoByDay", GroupName = "sendTimeSetting", Checked = true };
        /// <summary>
        /// MaxLength 2 limits the day, week and month interval boxes to two characters, so at most
        /// 99. Non-numeric text is caught only later, when int.Parse fails in GetCycleSettingData.
        /// </summary>
        private readonly TextBox txtByDay = new TextBox { ID = "txtByDay", Width = new Unit("18px"), Height = new Unit("18px"), MaxLength = 2, Text = "1" };
        private readonly CustomValidator cvByDay = new CustomValidator { ID = "cvByDay" };
        private readonly Literal Literal2 = new Literal { ID = "Literal2" };
        private readonly Literal Literal3 = new Literal { ID = "Literal3" };
        private readonly HtmlImage Img2 = new HtmlImage { ID = "Img2", Src = "../../img/alarm.gif" };
        private readonly RadioButton rdoByWeek = new RadioButton { ID = "rdoByWeek", GroupName = "sendTimeSetting" };
        private readonly TextBox txtByWeek = new TextBox { ID = "txtByWeek", Width = new Unit("18px"), Height = new Unit("18px"), Text = "1", MaxLength = 2 };
        private readonly CustomValidator cvByWeek = new CustomValidator { ID = "cvByWeek" };
        private readonly Literal Literal4 = new Literal { ID = "Literal4" };
        private readonly Literal Literal5 = new Literal { ID = "Literal5" };
        private readonly HtmlImage Img1 = new HtmlImage { ID = "Img1", Src = "../../img/alarm.gif" };
        /// <summary>
        /// Seven columns lay the weekday choices out in one row. InitWeek fills the items, so the
        /// list is empty until then.
        /// </summary>
        private readonly CheckBoxList chkByWeek = new CheckBoxList { ID = "chkByWeek", RepeatColumns = 7 };
        private readonly RadioButton rdoByMonth = new RadioButton { ID = "rdoByMonth", GroupName = "sendTimeSetting" };
        private readonly TextBox txtByMonth = new TextBox { ID = "txtByMonth", Width = new Unit("18px"), Height = new Unit("18px"), Text = "1", MaxLength = 2 };
        private readonly CustomValidator cvByMonth = new CustomValidator { ID = "cvByMonth" };
        private readonly Literal Literal15 = new Literal { ID = "Literal15" };
        private readonly Literal Literal16 = new Literal { ID = "Literal16" };
        private readonly HtmlImage Img3 = new HtmlImage { ID = "Img3", Src = "../../img/alarm.gif" };
        /// <summary>
        /// Unlike the interval boxes, this day-of-month box sets no MaxLength.
        /// </summary>
        private readonly TextBox txtDayOfMonth = new TextBox { ID = "txtDayOfMonth", Width = new Unit("18px"), Height = new Unit("18px"), Text = "1" };
        private readonly CustomValidator cvDayOfMonth = new CustomValidator { ID = "cvDayOfMonth" };
        private readonly Literal Literal6 = new Literal { ID = "Literal6" };
        private readonly HtmlImage Img4 = new HtmlImage { ID = "Img4", Src = "../../img/alarm.gif" };
        private readonly Literal Literal17 = new Literal { ID = "Literal17" };
        private readonly HtmlGenericControl divBeforXDays = new HtmlGenericControl("div") { ID = "divBeforXDays" };
        /// <summary>
        /// MaxLength 5 fits an "HH:mm" value such as "08:00", which is the format LoadDataToControl
        /// writes back.
        /// </summary>
        private readonly TextBox rtpSendTime = new TextBox { ID = "rtpSendTime", MaxLength = 5, ToolTip = "00:00" };
        private readonly Literal Literal18 = new Literal { ID = "Literal18" };
        private readonly TextBox txtBeforXDays = new TextBox { ID = "txtBeforXDays", MaxLength = 2 };
        private readonly CustomValidator cvBeforXDays = new CustomValidator { ID = "cvBeforXDays" };
        private readonly Literal Literal8 = new Literal { ID = "Literal8" };
        private readonly HtmlImage Img5 = new HtmlImage { ID = "Img5", Src = "../../img/alarm.gif" };
        /// <summary>
        /// The client-side ValidateData() runs before the OK click reaches btnOK_Click.
        /// </summary>
        private readonly Button btnOK = new Button { ID = "btnOK", OnClientClick = "return ValidateData();" };
        private readonly HtmlInputButton btnCancel = new HtmlInputButton { ID = "btnCancel" };
        #endregion

        #region 变量

        /// <summary>
        /// Both services are fetched from ServiceFactory while the page is being constructed, so
        /// they exist before any page event runs.
        /// </summary>
        IEnumService enumService = ServiceFactory.getService() as IEnumService;
        ISendTimeRule sendTimeRuleService = ServiceFactory.getService() as ISendTimeRule;
        /// <summary>
        /// idSendTime, messageRuleType and messageObject are read from the query string on every
        /// request in Page_Load. idSendTime is empty when a new rule is being created.
        /// </summary>
        string idSendTime = string.Empty;
        string messageRuleType = string.Empty;
        string messageObject = string.Empty;
        UserInfo userInfo = null;
        /// <summary>
        /// currentDTO holds the rule being shown or edited. LoadDTO sets it on display and
        /// GetBaseData sets it on save, and InitWeek treats null as "new rule".
        /// </summary>
        SendTimeRuleDTO currentDTO = null;
        /// <summary>
        /// beginDate and endDate hold "yyyy-MM-dd" text from the date pickers. They stay empty when
        /// a picker is blank and go into TimeFormat as-is.
        /// </summary>
        string beginDate = string.Empty;
        string endDate = string.Empty;
        /// <summary>
        /// isHasAdd and isHasUpdate are filled by GetPrivilege and read only through IsReadOnly.
        /// </summary>
        private bool isHasAdd;
        private bool isHasUpdate;
        private string menuCode = string.Empty;
        #endregion

        /// <summary>
        /// 页面预加载.对页面控件资源的处理主要在此方法中
        /// </summary>
        protected override void Page_PreLoad()
        {
            // Each control field is registered here and given its localized label from the "SM"
            // resource set, so texts come from resources, not from markup.
            this.AddControls(lblShow);
            #region 发送方式
            this.AddControls(rdoNow);
            this.Literal9.Text = GetGlobalResourceObject("SM", "MC_Now");
            this.AddControls(Literal9);
            // The WeChat tip is shown in a fixed red color next to the send-now option.
            this.weixinTip.AddStyle("color:#C13003");
            this.weixinTip.Text = GetGlobalResourceObject("SM", "SM_MC_WeixinTip");
            this.AddControls(weixinTip);
            this.Literal7.Text = GetGlobalResourceObject("SM", "MC_CycleSetting");
            this.AddControls(Literal7);
            #endregion

            #region 生效时段
            this.Literal1.Text = GetGlobalResourceObject("SM", "MC_EffectiveTime");
            this.AddControls(Literal1);
            this.dddBeginDate.Attributes["enablehtc"] = "true";
            this.AddControls(dddBeginDate);
            this.Literal19.Text = GetGlobalResourceObject("SM", "MC_BeginDate");
            this.AddControls(Literal19);
            this.AddControls(dddEndDate);
            this.Literal20.Text = GetGlobalResourceObject("SM", "MC_EndDate");
            this.AddControls(Literal20);
            #region 每几天发送
            this.AddControls(rdoByDay);
            this.AddControls(txtByDay);
            this.AddControls(cvByDay);
            this.Literal2.Text = GetGlobalResourceObject("SM", "MC_ByDay");
            this.AddControls(Literal2);
            this.Literal3.Text = GetGlobalResourceObject("SM", "MC_IntervalDay");
            this.AddControls(Literal3);
            this.AddControls(Img2);
            #endregion
            #region 每周第几天发送
            this.AddControls(rdoByWeek);
            this.AddControls(txtByWeek);
            this.AddControls(cvByWeek);
            this.Literal4.Text = GetGlobalResourceObject("SM", "MC_ByWeek");
            this.AddControls(Literal4);
            this.Literal5.Text = GetGlobalResourceObject("SM", "MC_IntervalWeek");
            this.AddControls(Literal5);
            this.AddControls(Img1);
            this.AddControls(chkByWeek);
            #endregion
            #region 每个月第几天发送
            this.AddControls(rdoByMonth);
            this.AddControls(txtByMonth);
            this.AddControls(cvByMonth);
            this.Literal15.Text = GetGlobalResourceObject("SM", "MC_ByMonth");
            this.AddControls(Literal15);
            this.Literal16.Text = GetGlobalResourceObject("SM", "MC_IntervalMonth");
            this.AddControls(Literal16);
            // The range hints for month interval and day of month are set as image alt text. The
            // day and week alarm images get no alt text here.
            this.Img3.Alt = GetGlobalResourceObject("SM", "SM_MessageCenter_ByMonthRang");
            this.AddControls(Img3);
            this.AddControls(txtDayOfMonth);
            this.AddControls(cvDayOfMonth);
            this.Literal6.Text = GetGlobalResourceObject("SM", "MC_DayOfMonth");
            this.AddControls(Literal6);
            this.Img4.Alt = GetGlobalResourceObject("SM", "SM_MessageCenter_DayRang");
            this.AddControls(Img4);
            #endregion
            #endregion

            #region 发送时间
            this.Literal17.Text = GetGlobalResourceObject("SM", "MC_TimeSetting");
            this.AddControls(Literal17);
            // divBeforXDays is added as a container, but the lead-days box is added to the page
            // separately. Its Visible flag is what GetBaseData later checks before reading lead
            // days.
            this.AddControls(divBeforXDays);
            this.AddControls(rtpSendTime);
            this.Literal18.Text = GetGlobalResourceObject("SM", "MC_SendTimePoint");
            this.AddControls(Literal18);
            this.AddControls(txtBeforXDays);
            this.AddControls(cvBeforXDays);
            this.Literal8.Text = GetGlobalResourceObject("SM", "SM_MC_BeforXDays");
            this.AddControls(Literal8);
            this.AddControls(Img5);
            #endregion

            #region 操作按钮
            // Both buttons share the same CSS class. Cancel is a plain HTML input, so it has no
            // server click handler.
            this.btnOK.Attributes["class"] = "btn_normal big";
            this.btnOK.Text = GetGlobalResourceObject("SM", "MC_CommonOK");
            this.AddControls(btnOK);
            this.btnCancel.Attributes["class"] = "btn_normal big";
            this.btnCancel.Value = GetGlobalResourceObject("SM", "MC_CommonCancel");
            this.AddControls(btnCancel);
            #endregion
        }

        /// <summary>
        /// LoadComplete事件
        /// </summary>
        /// <param name="context"></param>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Each ReplaceTextResult pairs a placeholder Id with its localized text from the "SM"
            // resources. This includes the validation messages for ranges, number format,
            // send-time point and before-days that client-side checks show. Base processing runs
            // after these results are added.
            context.AddResults(new ReplaceTextResult { Id = "Resources:SM,MC_SendTime", Text = this.GetGlobalResourceObject("SM", "MC_SendTime") },
                new ReplaceTextResult { Id = "Resources.SM.MC_Common_Information", Text = this.GetGlobalResourceObject("SM", "MC_Common_Information") },
                new ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_IsNaN", Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_IsNaN") },
               new ReplaceTextResult { Id = "Resources.SM.MC_EndDateLessBeginDate", Text = this.GetGlobalResourceObject("SM", "MC_EndDateLessBeginDate") },
                new ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_ByDayRang", Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_ByDayRang") },
                new ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_ByWeekRang", Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_ByWeekRang") },
                new ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_ByMonthRang", Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_ByMonthRang") },
                new ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_DayRang", Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_DayRang") },
                new ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_SendTimePointIsNull", Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_SendTimePointIsNull") },
                new ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_SendTimePointIsError", Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_SendTimePointIsError") },
                new ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_DataFormateIsErro", Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_DataFormateIsErro") },
                new ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_WeekOfDay", Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_WeekOfDay") },
                new ReplaceTextResult { Id = "Resources.SM.SM_BeforeDayError", Text = this.GetGlobalResourceObject("SM", "SM_BeforeDayError") }
                );

            base.Page_LoadComplete(context);
        }
        /// <summary>
        /// Read-only depends on the mode. With Action exactly "edit" (case-sensitive), the user
        /// needs the Edit right; any other or missing Action needs the Add right. Example:
        /// Action=edit, isHasAdd true, isHasUpdate false gives read-only.
        /// </summary>
        private bool IsReadOnly
        {
            get
            {
                // string.Equals on two strings is ordinal and case-sensitive, so "Edit" or "EDIT"
                // counts as add mode.
                var isEdit = string.Equals(Request.QueryString["Action"], "edit");

                return (isEdit && !this.isHasUpdate) || (!isEdit && !this.isHasAdd);
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Registering the page type lets the client call the [AjaxMethod] members
                // btnOK_Click and isEnterBusinessAnalysis.
                AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(SendTimeSetting));

                BasePage bpage = new BasePage();
                bpage.RegCtlCss(this);
                Ufida.T.UIP.Util.HelpControl.PutContainer(this.Form, System.Web.HttpContext.Current.Request.Url.ToString());
                MessageCenterHelper.SetNoCachePage();
                // These query values are read on postbacks too, because the Ajax save path
                // (GetBaseData, GetCycleSettingData) depends on them.
                messageRuleType = Request.QueryString["MessageRule"];
                messageObject = Request.QueryString["MessageObject"];
                idSendTime = Request.QueryString["idSendTime"];

                // Initial values and privilege locks are applied only on the first request.
                // SetControlByPrivilege runs after InitDate so its disabling overrides anything
                // InitControls enabled, such as txtBeforXDays.
                if (!IsPostBack)
                {
                    InitDate();
                    SetControlByPrivilege();
                }
            }
            catch (Exception ex)
            {
                // Any failure during load is shown as a page message instead of escaping the
                // request.
                ExceptionHandlerEngine.RenderPageMessage(ex, this);
            }
        }

        /// <summary>
        /// menuCode is read here rather than in Page_Load because only the privilege check uses it.
        /// </summary>
        private void SetControlByPrivilege()
        {
            menuCode = Request.QueryString["menuCode"];
            GetPrivilege();
            if (IsReadOnly)
            {
                // A read-only page disables every send-type choice and the time inputs and turns
                // off OK. txtDayOfMonth is not in this list, so its state comes only from
                // InitControls and LoadDataToControl.
                this.rdoNow.Enabled = false;
                this.dddBeginDate.ReadOnly = true;
                this.dddEndDate.ReadOnly = true;
                this.rdoByDay.Enabled = false;
                this.txtByDay.Enabled = false;
                this.rdoByWeek.Enabled = false;
                this.txtByWeek.Enabled = false;
                this.chkByWeek.Enabled = false;
                this.rdoByMonth.Enabled = false;
                this.txtByMonth.Enabled = false;
                this.txtBeforXDays.Enabled = false;
                this.rtpSendTime.Enabled = false;
                this.btnOK.Enabled = false;
            }
        }
        private void GetPrivilege()
        {
            // Once the account data source is carry-period closed, both rights are forced off
            // without asking the auth service. IsReadOnly is then true in both add and edit mode.
            if ((ServiceFactory.getService() as Ufida.T.EAP.CommonInterface.SystemManagement.IAccount).IsCarryPerioded(TPContext.Current.User.DataSource))
            {//如果已结账,
                this.isHasAdd = false;
                this.isHasUpdate = false;
                return;
            }
            var service = ServiceFactory.getService() as IHoldFunctionAuthService;
            // Rights are checked against the menu code from the query string, with "Add" and
            // "Edit" as the function names.
            this.isHasAdd = service.IsHasAuth(string.Empty, menuCode, "Add");
            this.isHasUpdate = service.IsHasAuth(string.Empty, menuCode, "Edit");
        }

        #region btnOK_Click
        /// <summary>
        /// OK按钮的单击方法
        /// </summary>
        [AjaxMethod]
        public PageLoadContext btnOK_Click()
        {
            // The Ajax entry point hands the work to the overload below through ProcessPostData,
            // which supplies the PageLoadContext.
            return ProcessPostData(ctx => btnOK_Click(ctx));
        }
        protected PageLoadContext btnOK_Click(PageLoadContext context)
        {
            try
            {
                // Order matters. GetBaseData creates currentDTO and fills beginDate/endDate, and
                // GetCycleSettingData then writes into that same DTO and uses those strings.
                GetBaseData();
                GetCycleSettingData();
                // The login check runs after the DTO is built, so an expired session still fails
                // with SessionException before anything is stored.
                if (!(TPContext.Current.User as UserInfo).IsLogin)
                {
                    throw new SessionException();
                }
                // On edit the DTO already came from FindById. Setting ID again keeps the
                // query-string id on the stored object.
                if (!string.IsNullOrEmpty(idSendTime))
                {
                    currentDTO.ID = idSendTime;
                }
                // The result goes into the session, not through sendTimeRuleService. LoadDTO
                // prefers this session entry over a lookup by id, so the next open of this page
                // for the same user shows these values.
                TPContext.Current.Session[TPContext.Current.User.UserID + "_SendTimeDTO"] = currentDTO;
                string js = "PageAlert('" + ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_SettingSuccess") + "');";
                ClientScript.RegisterStartupScript(this.GetType(), string.Empty, js);
                // The success alert is returned to the client as the page's startup scripts in
                // context.Data.
                context.Data = Page.ClientScript.Scripts;
            }
            catch (Exception ex)
            {
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);

                // Any error, including int.Parse failures on the interval boxes, comes back as
                // Code "999" with the exception text, after the handler has run.
                context.Code = "999";
                context.Message = ex.Message;
            }
            return context;
        }
        #endregion

        #region 获取初始数据信息
        /// <summary>
        /// 初始化页面信息
        /// </summary>
        private void InitDate()
        {
            // InitControls runs first to set enable/visibility by rule type. LoadDTOData then
            // fills values, and InitWeek runs last because it reads the currentDTO that LoadDTO
            // set.
            InitControls();
            LoadDTOData();
            InitWeek();
        }
        /// <summary>
        /// 根据不同的类型显示不同的控件
        /// </summary>
        private void InitControls()
        {
            // For any rule type other than IndMessageSetting (ignoring case), the lead-days area
            // is hidden and nothing else changes.
            if (!string.Equals(messageRuleType, "IndMessageSetting", System.StringComparison.OrdinalIgnoreCase))
            {
                divBeforXDays.Visible = false;
                return;
            }
            else
            {
                // For messageObject "970" or "972", every send-type and date input is disabled and
                // only lead days stays editable. This matches GetCycleSettingData, which writes a
                // fixed TimeFormat for these two objects.
                if (string.Equals(messageObject, "970", System.StringComparison.OrdinalIgnoreCase) || string.Equals(messageObject, "972", System.StringComparison.OrdinalIgnoreCase))
                {
                    rdoNow.Enabled = false;
                    rdoByDay.Enabled = false;
                    txtByDay.Enabled = false;
                    rdoByWeek.Enabled = false;
                    txtByWeek.Attributes["disabled"] = "true";
                    chkByWeek.Enabled = false;
                    rdoByMonth.Enabled = false;
                    txtByMonth.Enabled = false;
                    txtDayOfMonth.Enabled = false;
                    txtBeforXDays.Enabled = true;
                    dddBeginDate.ReadOnly = true;
                    dddBeginDate.Enabled = false;
                    dddEndDate.ReadOnly = true;
                    dddEndDate.Enabled = false;
                    return;
                }
                else
                {
                    // For other IndMessageSetting objects the lead-days box is cleared and
                    // disabled, though it stays visible.
                    txtBeforXDays.Text = string.Empty;
                    txtBeforXDays.Enabled = false;
                }
            }

        }
        private void InitWeek()
        {
            // Weekday items come from enum "248", with the enum Id as the item value. An item is
            // pre-selected when the stored Week text contains its Id, ignoring case.
            // GetCycleSettingData stores Week as ids joined by ";", for example "998;1000;".
            foreach (EnumItem item in enumService.GetEnumItems("248"))
            {
                ListItem listItem = new ListItem();
                listItem.Text = item.Name;
                listItem.Value = item.Id;
                if (currentDTO != null && currentDTO.Week != null && currentDTO.Week.ToLower().Contains(item.Id.ToLower()))
                {
                    listItem.Selected = true;
                }
                chkByWeek.Items.Add(listItem);
            }

            //如果是企业协作页面,默认选择第一个
            if (isEnterBusinessAnalysis(messageObject) && currentDTO == null)
            {
                chkByWeek.Items[0].Selected = true;
                rdoByWeek.Checked = true;
            }
        }

        /// <summary>
        /// Maps a weekday enum Id to a number from 0 to 6 for TimeFormat. Example: ticked "999" and
        /// "1000" give "3,6". Any unlisted Id returns 0, the same as "1001".
        /// </summary>
        private int ConvertIDToWeek(string idWeek)
        {
            if (string.Equals(idWeek, "1001", System.StringComparison.OrdinalIgnoreCase))
                return 0;
            if (string.Equals(idWeek, "998", System.StringComparison.OrdinalIgnoreCase))
                return 1;
            if (string.Equals(idWeek, "1002", System.StringComparison.OrdinalIgnoreCase))
                return 2;
            if (string.Equals(idWeek, "999", System.StringComparison.OrdinalIgnoreCase))
                return 3;
            if (string.Equals(idWeek, "1004", System.StringComparison.OrdinalIgnoreCase))
                return 4;
            if (string.Equals(idWeek, "1003", System.StringComparison.OrdinalIgnoreCase))
                return 5;
            if (string.Equals(idWeek, "1000", System.StringComparison.OrdinalIgnoreCase))
                return 6;
            return 0;
        }
        /// <summary>
        /// 获取DTO数据并转换数据显示在页面上
        /// </summary>
        private void LoadDTOData()
        {
            // LoadDTO must run before LoadDataToControl, which reads currentDTO.
            LoadDTO();
            LoadDataToControl();
        }

        /// <summary>
        /// True when the enum item's Code matches, ignoring case, the "code" column of any row in
        /// the search-message settings. A blank id gives false without calling a service, and any
        /// exception also gives false.
        /// </summary>
        bool isSubscribeRptObj(string enumItemId)
        {
            if (string.IsNullOrWhiteSpace(enumItemId))
            {
                return false;
            }
            try
            {
                EnumItem enumItem = (ServiceFactory.getService() as IEnumService).getEnumItem(enumItemId);
                ISearchMessageRule searchMessageRule = ServiceFactory.getService() as ISearchMessageRule;
                foreach (DataRow row in searchMessageRule.GetSearchMsgSetting().Rows)
                {
                    if (string.Compare(row["code"].ToString(), enumItem.Code, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Same match as isSubscribeRptObj, but the row must also have "weixin" equal to "1". It is
        /// exposed to Ajax callers as well as used by InitWeek.
        /// </summary>
        [AjaxMethod]
        public bool isEnterBusinessAnalysis(string enumItemId)
        {
            if (string.IsNullOrWhiteSpace(enumItemId))
            {
                return false;
            }
            try
            {
                EnumItem enumItem = (ServiceFactory.getService() as IEnumService).getEnumItem(enumItemId);
                ISearchMessageRule searchMessageRule = ServiceFactory.getService() as ISearchMessageRule;
                foreach (DataRow row in searchMessageRule.GetSearchMsgSetting().Rows)
                {
                    if (string.Compare(row["code"].ToString(), enumItem.Code, StringComparison.OrdinalIgnoreCase) == 0
                        && row["weixin"].ToString() == "1")
                    {
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        //默认情景下，新建发送时间规则时，发送时间默认为08:00
        string GetSendtimeByDefault(string messageRuleType, string messageObject) 
        {
            // A SearchMessageSetting rule for a subscribed report object defaults to "19:00".
            // Every other case, including an empty messageObject, gets "08:00".
            if (string.Compare(messageRuleType, "SearchMessageSetting", StringComparison.OrdinalIgnoreCase) == 0 && isSubscribeRptObj(messageObject))
            {
                return "19:00";
            }
            return "08:00";
        }

        private void LoadDTO()
        {
            // A DTO saved in the session by btnOK_Click wins, even when idSendTime names a stored
            // rule. Only without it is the rule loaded by id. With neither, currentDTO stays null.
            if (TPContext.Current.Session[TPContext.Current.User.UserID + "_SendTimeDTO"] == null)
            {
                if (!string.IsNullOrEmpty(idSendTime))
                {
                    currentDTO = sendTimeRuleService.FindById(idSendTime);
                }
                return;
            }
            currentDTO = (SendTimeRuleDTO)TPContext.Current.Session[TPContext.Current.User.UserID + "_SendTimeDTO"];
        }
        /// <summary>
        /// 将DTO数据赋值到相应控件上
        /// </summary>
        private void LoadDataToControl()
        {
            if (currentDTO != null)
            {
                if (currentDTO.SendTimeType != null)
                {
                    // The send type is chosen by the type enum Id: "994" for send now, "997" for
                    // days, "996" for weeks, "995" for months. GetCycleSettingData writes the same
                    // ids, and any other Id leaves the radios as they were.
                    switch (currentDTO.SendTimeType.Id.ToUpper())
                    {
                        case "994"://立即发送
                            rdoNow.Checked = true;
                            rdoByDay.Checked = false;
                            rdoByWeek.Checked = false;
                            rdoByMonth.Checked = false;
                            // Send-now rules need no date range or send time, so those inputs are
                            // disabled.
                            dddBeginDate.Enabled = false;
                            dddEndDate.Enabled = false;
                            rtpSendTime.Enabled = false;
                            break;
                        // This case checks the day radio without clearing the others. It relies on
                        // the shared GroupName and on rdoByDay being checked by default.
                        case "997"://每几天发送
                            rdoByDay.Checked = true;
                            txtByDay.Text = currentDTO.PerXDays.ToString();
                            txtByDay.Attributes.Remove("disabled");
                            break;
                        case "996"://每几周发送
                            rdoByWeek.Checked = true;
                            rdoNow.Checked = false;
                            rdoByDay.Checked = false;
                            rdoByMonth.Checked = false;
                            txtByWeek.Text = currentDTO.PerXWeeks.ToString();
                            txtByWeek.Attributes.Remove("disabled");
                            chkByWeek.Attributes.Remove("disabled");
                            break;
                        case "995"://每几月发送
                            rdoByMonth.Checked = true;
                            rdoByWeek.Checked = false;
                            rdoNow.Checked = false;
                            rdoByDay.Checked = false;
                            txtByMonth.Attributes.Remove("disabled");
                            txtDayOfMonth.Attributes.Remove("disabled");
                            txtByMonth.Text = currentDTO.PerXMonth.ToString();
                            txtDayOfMonth.Text = currentDTO.Day.ToString();
                            break;
                        default:
                            break;
                    }
                }
                dddBeginDate.Value = currentDTO.BeginDate;//开始时间
                dddEndDate.Value = currentDTO.EndDate;//结束时间
                // A stored time such as "8:5" is parsed and zero-padded to "08:05". An empty time
                // falls back to GetSendtimeByDefault.
                if (!string.IsNullOrEmpty(currentDTO.SendTime))
                {
                    DateTime sendTime = Convert.ToDateTime(currentDTO.SendTime);
                    string hour = sendTime.Hour.ToString();
                    string min = sendTime.Minute.ToString();
                    if (sendTime.Hour.ToString().Length == 1) hour = "0" + sendTime.Hour.ToString();
                    if (sendTime.Minute.ToString().Length == 1) min = "0" + sendTime.Minute.ToString();
                    rtpSendTime.Text = hour + ":" + min;//发送时间
                }
                else
                {
                    rtpSendTime.Text = GetSendtimeByDefault(messageRuleType, messageObject);
                }
                 
                // Lead days is always written back, so a rule saved without a value shows "0".
                txtBeforXDays.Text = currentDTO.LeadDays.ToString();
            }
            else
            {
                // With no DTO the page is a new rule, and the default time is filled the same way
                // as for a DTO with no time.
                rtpSendTime.Text = GetSendtimeByDefault(messageRuleType, messageObject);
                // Object "1565" starts in monthly mode and returns early, so the day-interval box
                // stays disabled.
                if (string.Compare(messageObject, "1565", true) == 0)
                {
                    rdoByMonth.Checked = true;
                    rdoByWeek.Checked = false;
                    rdoNow.Checked = false;
                    rdoByDay.Checked = false;
                    txtByMonth.Attributes.Remove("disabled");
                    txtDayOfMonth.Attributes.Remove("disabled");
                    return;
                }
                txtByDay.Attributes.Remove("disabled");
            }
        }
        #endregion

        #region 获取页面数据信息
        /// <summary>
        /// 获取页面数据
        /// </summary>
        private void GetCycleSettingData()
        {
            // "994" (send now) is the result when none of the day, week or month radios is
            // checked.
            string sendTimeType = "994";
            if ((string.Equals(messageRuleType, "IndMessageSetting", System.StringComparison.OrdinalIgnoreCase)) && (string.Equals(messageObject, "970", System.StringComparison.OrdinalIgnoreCase)))
            {
                // For IndMessageSetting object "970", TimeFormat is fixed as daily every 1 day
                // with the entered dates, and lead days defaults to 0 when blank. Example:
                // SendTime "08:00", no dates gives "1|1|1|08:00||". The early return leaves
                // SendTimeType untouched.
                currentDTO.TimeFormat = "1" + "|" + "1" + "|" + "1" + "|" + currentDTO.SendTime + "|" + beginDate + "|" + endDate;
                string leadDays = txtBeforXDays.Text == string.Empty ? "0" : txtBeforXDays.Text;
                currentDTO.LeadDays = int.Parse(leadDays);
                return;
            }
            if ((string.Equals(messageRuleType, "IndMessageSetting", System.StringComparison.OrdinalIgnoreCase)) && (string.Equals(messageObject, "972", System.StringComparison.OrdinalIgnoreCase)))
            {
                // Object "972" gets the same fixed daily format but always with empty begin and
                // end fields.
                currentDTO.TimeFormat = "1" + "|" + "1" + "|" + "1" + "|" + currentDTO.SendTime + "|" + "" + "|" + "";
                string leadDays = txtBeforXDays.Text == string.Empty ? "0" : txtBeforXDays.Text;
                currentDTO.LeadDays = int.Parse(leadDays);
                return;
            }
            sendTimeType = "994";

            if (rdoByDay.Checked)
            {
                sendTimeType = "997";
                currentDTO.PerXDays = int.Parse(txtByDay.Text.Trim());
                // Daily format is type|interval|1|time|begin|end. Example: every 3 days at "08:00"
                // with begin B and end E gives "1|3|1|08:00|B|E".
                currentDTO.TimeFormat = "1" + "|" + txtByDay.Text.Trim() + "|" + "1" + "|" + currentDTO.SendTime + "|" + beginDate + "|" + endDate;
            }
            else if (rdoByWeek.Checked)
            {
                sendTimeType = "996";
                currentDTO.PerXWeeks = int.Parse(txtByWeek.Text);
                StringBuilder bfWeek = new StringBuilder();
                StringBuilder sfWeek = new StringBuilder();
                // Each ticked weekday adds its enum Id to Week and its 0–6 number to the
                // TimeFormat list. The trailing "," is trimmed, so none ticked gives an empty
                // field.
                foreach (ListItem li in chkByWeek.Items)
                {
                    if (li.Selected)
                    {
                        bfWeek.Append(li.Value + ";");
                        sfWeek.Append(ConvertIDToWeek(li.Value).ToString() + ",");
                    }
                }
                currentDTO.Week = bfWeek.ToString();
                // Weekly format is type|weekdays|interval|1|time|begin|end. Example: weekdays
                // "3,6", every 2 weeks at "19:00" with no dates gives "2|3,6|2|1|19:00||".
                currentDTO.TimeFormat = "2" + "|" + sfWeek.ToString().Trim(',') + "|" + txtByWeek.Text.Trim() + "|" + "1" + "|" + currentDTO.SendTime + "|" + beginDate + "|" + endDate;
            }
            else if (rdoByMonth.Checked)
            {
                sendTimeType = "995";
                currentDTO.PerXMonth = int.Parse(txtByMonth.Text);
                currentDTO.Day = int.Parse(txtDayOfMonth.Text);
                // Day 31 is written as 0 in TimeFormat, while currentDTO.Day keeps 31. Example:
                // day 31 every 2 months at "08:00" gives "3|0|2|1|08:00|B|E", and day 15 gives
                // "3|15|2|1|08:00|B|E".
                currentDTO.TimeFormat = "3" + "|" + (currentDTO.Day == 31 ? 0 : currentDTO.Day) + "|" + txtByMonth.Text.Trim() + "|" + "1" + "|" + currentDTO.SendTime + "|" + beginDate + "|" + endDate;
            }
            if (sendTimeType != "994")
            {
                // A periodic rule with no begin date gets today as BeginDate and in the picker.
                // TimeFormat has already been built by this point.
                if (string.IsNullOrEmpty(beginDate))
                {
                    currentDTO.BeginDate = DateTime.Now;
                    beginDate = DateTime.Now.ToString("yyyy-MM-dd");
                    dddBeginDate.Value = currentDTO.BeginDate;
                }
            }
            else
            {
                // Send-now clears the begin-date picker, but currentDTO.BeginDate keeps any value
                // GetBaseData set.
                dddBeginDate.Value = string.Empty;
            }
            // The chosen type id is resolved to its enum item, which LoadDataToControl later
            // switches on.
            currentDTO.SendTimeType = enumService.getEnumItem(sendTimeType);
        }
        /// <summary>
        /// 先获取面上的第一块信息
        /// </summary>
        private void GetBaseData()
        {
            // On edit the stored rule is reloaded by id, so fields not set below keep their saved
            // values. On add a fresh DTO is used.
            if (!string.IsNullOrEmpty(idSendTime))
            {
                currentDTO = sendTimeRuleService.FindById(idSendTime);
            }
            else
            {
                currentDTO = new SendTimeRuleDTO();
            }
            // Blank dates leave the DTO dates and the beginDate/endDate strings unchanged.
            // Unparsable text throws from Convert.ToDateTime into btnOK_Click's handler.
            if (dddBeginDate.Value != null && !string.IsNullOrEmpty(dddBeginDate.Value.ToString()))
            {
                currentDTO.BeginDate = Convert.ToDateTime(dddBeginDate.Value.ToString());
                beginDate = Convert.ToDateTime(dddBeginDate.Value.ToString()).ToString("yyyy-MM-dd");
            }
            if (dddEndDate.Value != null && !string.IsNullOrEmpty(dddEndDate.Value.ToString()))
            {
                currentDTO.EndDate = Convert.ToDateTime(dddEndDate.Value.ToString());
                endDate = Convert.ToDateTime(dddEndDate.Value.ToString()).ToString("yyyy-MM-dd");
            }

            // A blank send-time box keeps the DTO's existing SendTime. That value, untrimmed check
            // aside, is what the TimeFormat strings embed.
            if (!string.IsNullOrEmpty(rtpSendTime.Text))
            {
                currentDTO.SendTime = rtpSendTime.Text.Trim();
            }
            // Lead days is read only when its container is visible, which InitControls allows only
            // for IndMessageSetting rules. Non-numeric text throws from Convert.ToInt32.
            if (divBeforXDays.Visible)
            {
                if (!string.IsNullOrEmpty(txtBeforXDays.Text))
                {
                    currentDTO.LeadDays = Convert.ToInt32(txtBeforXDays.Text.Trim());
                }
            }
        }
        #endregion
    }
}
