/*
 * Server side of a page that edits a voucher type's coding rule: three prefix segments, a
 * serial-number length, a starting number, a separator and an editable flag. Page_PreLoad gives
 * the pre-built controls their localized text and adds them to the page. Page_Load reads the login
 * date from session and checks a query-string switch. Page_LoadComplete then hands that date to
 * the page as a text replacement. The AjaxMethod members are called from client script to load
 * prefix choices and a stored rule, read counts and the current maximum serial number, and save
 * the rule while swapping mutex registrations around the save.
 */
using System;
using System.Data;
using System.Web;
using AjaxPro;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.WebControls;
using Ufida.T.BAP.Util;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SM.VoucherSetting.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.EAP.WebController;
using Ufida.T.ST.eContext;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;

namespace Lanmeria.EAP.RWS.UIP.SM.CodingSetting
{
    /// <summary>
    /// Exposes the AjaxMethod members to client script under the CodingSetting namespace. Page_Load
    /// registers this type so those calls can reach it.
    /// </summary>
    [AjaxNamespace("CodingSetting")]
    public class CodingSetting : PageAspx
    {
        #region "Declaration"

        /// <summary>
        /// One shared drop-down panel. Every RefComboBox below names it in DropDownPanelID, so a
        /// single list surface serves whichever box is open, and Page_PreLoad adds it before any of
        /// them.
        /// </summary>
        DropDownComboList DropDownComboList1 = new DropDownComboList() { ID = "DropDownComboList1", ShowAddButton = false };
        Label lblIsAutoCreate = new Label() { ID = "lblIsAutoCreate" };

        /// <summary>
        /// Coding-type selector. A change runs the client action OnCodingTypeRefChanged, and add
        /// and edit are off so only listed entries can be picked.
        /// </summary>
        RefComboBox ddlIsAutoCreate = new RefComboBox() { ID = "ddlIsAutoCreate", AllowAdd = false, AllowEdit = false, Width = new Unit("120px"), DropDownPanelID = "DropDownComboList1", OnRefChanged = "$T.ExcuteAction('OnCodingTypeRefChanged');" };
        CheckBox chkIsAutoFillBreakPoint = new CheckBox() { ID = "chkIsAutoFillBreakPoint", Text = " " };
        Label lblIsAutoFillBreakPoint = new Label() { ID = "lblIsAutoFillBreakPoint" };
        Label lblPrefixion1 = new Label() { ID = "lblPrefixion1" };
        /// <summary>
        /// First prefix segment. Each of the three segments has the same set of controls: selector,
        /// length, content, date format, order checkbox, date basis and intercept. The client
        /// actions get the segment number as their argument, so one script handler serves all
        /// three. BeforeDropDown lets the client fill the list before it opens, and ShowEmptyRow is
        /// off so no blank choice appears.
        /// </summary>
        RefComboBox ddlPrefixion1 = new RefComboBox() { ID = "ddlPrefixion1", AllowAdd = false, AllowEdit = false, Width = new Unit("120px"), DropDownPanelID = "DropDownComboList1", OnRefChanged = "$T.ExcuteAction('OnPrefixionRefChanged','1');", BeforeDropDown = "$T.ExcuteAction('OnPrefixionBeforeDropDown','1');", ShowEmptyRow = false };
        Label lblPrefixion1Length = new Label() { ID = "lblPrefixion1Length" };
        /// <summary>
        /// Segment length box. Autocomplete is disabled so the browser does not offer earlier
        /// entries over the typed value.
        /// </summary>
        TextBox txtPrefixion1Length = new TextBox() { CssClass = "textbox_normal", ID = "txtPrefixion1Length", Width = new Unit("24px"), AutoCompleteType = AutoCompleteType.Disabled };
        TextBox txtPrefixion1Content = new TextBox() { CssClass = "textbox_normal", ID = "txtPrefixion1Content", Width = new Unit("80px"), AutoCompleteType = AutoCompleteType.Disabled };
        /// <summary>
        /// Date format for the segment. OnDateChange receives the segment number so the client
        /// knows which segment changed.
        /// </summary>
        RefComboBox ddlPrefixionDate1 = new RefComboBox() { ID = "ddlPrefixionDate1", AllowAdd = false, AllowEdit = false, Width = new Unit("80px"), DropDownPanelID = "DropDownComboList1", OnRefChanged = "$T.ExcuteAction('OnDateChange','1');" };
        CheckBox chkIsCreatOrderByPrefixion1 = new CheckBox() { ID = "chkIsCreatOrderByPrefixion1", Text = " " };
        Label lblIsCreatOrderByPrefixion1 = new Label() { ID = "lblIsCreatOrderByPrefixion1" };
        /// <summary>
        /// Date basis for serial ordering. Its ToolTip is set here, and Page_PreLoad adds the box
        /// without overwriting it.
        /// </summary>
        RefComboBox ddlVoucherDateBasis1 = new RefComboBox() { ID = "ddlVoucherDateBasis1", AllowAdd = false, AllowEdit = false, Width = new Unit("60px"), DropDownPanelID = "DropDownComboList1", ToolTip = "单据日期流水依据" };
        /// <summary>
        /// Intercept choice for the segment. OnInterceptRefChanged receives the segment number.
        /// </summary>
        RefComboBox ddlPrefixionIntercept1 = new RefComboBox() { ID = "ddlPrefixionIntercept1", AllowAdd = false, AllowEdit = false, Width = new Unit("80px"), DropDownPanelID = "DropDownComboList1", OnRefChanged = "$T.ExcuteAction('OnInterceptRefChanged',1);" };


        /// <summary>
        /// Second segment, with the same layout and handlers as the first but argument 2.
        /// </summary>
        Label lblPrefixion2 = new Label() { ID = "lblPrefixion2" };
        RefComboBox ddlPrefixion2 = new RefComboBox() { ID = "ddlPrefixion2", AllowAdd = false, AllowEdit = false, Width = new Unit("120px"), DropDownPanelID = "DropDownComboList1", OnRefChanged = "$T.ExcuteAction('OnPrefixionRefChanged','2');", BeforeDropDown = "$T.ExcuteAction('OnPrefixionBeforeDropDown','2');", ShowEmptyRow = false };
        Label lblPrefixion2Length = new Label() { ID = "lblPrefixion2Length" };
        TextBox txtPrefixion2Length = new TextBox() { CssClass = "textbox_normal", ID = "txtPrefixion2Length", Width = new Unit("24px"), AutoCompleteType = AutoCompleteType.Disabled };
        TextBox txtPrefixion2Content = new TextBox() { CssClass = "textbox_normal", ID = "txtPrefixion2Content", Width = new Unit("80px"), AutoCompleteType = AutoCompleteType.Disabled };
        RefComboBox ddlPrefixionDate2 = new RefComboBox() { ID = "ddlPrefixionDate2", AllowAdd = false, AllowEdit = false, Width = new Unit("80px"), DropDownPanelID = "DropDownComboList1", OnRefChanged = "$T.ExcuteAction('OnDateChange','2');" };
        CheckBox chkIsCreatOrderByPrefixion2 = new CheckBox() { ID = "chkIsCreatOrderByPrefixion2", Text = " " };
        Label lblIsCreatOrderByPrefixion2 = new Label() { ID = "lblIsCreatOrderByPrefixion2" };
        RefComboBox ddlVoucherDateBasis2 = new RefComboBox() { ID = "ddlVoucherDateBasis2", AllowAdd = false, AllowEdit = false, Width = new Unit("60px"), DropDownPanelID = "DropDownComboList1", ToolTip = "单据日期流水依据" };
        RefComboBox ddlPrefixionIntercept2 = new RefComboBox() { ID = "ddlPrefixionIntercept2", AllowAdd = false, AllowEdit = false, Width = new Unit("80px"), DropDownPanelID = "DropDownComboList1", OnRefChanged = "$T.ExcuteAction('OnInterceptRefChanged',2);" };

        /// <summary>
        /// Third segment, with the same layout and handlers but argument 3.
        /// </summary>
        Label lblPrefixion3 = new Label() { ID = "lblPrefixion3" };
        RefComboBox ddlPrefixion3 = new RefComboBox() { ID = "ddlPrefixion3", AllowAdd = false, AllowEdit = false, Width = new Unit("120px"), DropDownPanelID = "DropDownComboList1", OnRefChanged = "$T.ExcuteAction('OnPrefixionRefChanged','3');", BeforeDropDown = "$T.ExcuteAction('OnPrefixionBeforeDropDown','3');", ShowEmptyRow = false };
        Label lblPrefixion3Length = new Label() { ID = "lblPrefixion3Length" };
        TextBox txtPrefixion3Length = new TextBox() { CssClass = "textbox_normal", ID = "txtPrefixion3Length", Width = new Unit("24px"), AutoCompleteType = AutoCompleteType.Disabled };
        TextBox txtPrefixion3Content = new TextBox() { CssClass = "textbox_normal", ID = "txtPrefixion3Content", Width = new Unit("80px"), AutoCompleteType = AutoCompleteType.Disabled };
        RefComboBox ddlPrefixionDate3 = new RefComboBox() { ID = "ddlPrefixionDate3", AllowAdd = false, AllowEdit = false, Width = new Unit("80px"), DropDownPanelID = "DropDownComboList1", OnRefChanged = "$T.ExcuteAction('OnDateChange','3');" };
        CheckBox chkIsCreatOrderByPrefixion3 = new CheckBox() { ID = "chkIsCreatOrderByPrefixion3", Text = " " };
        Label lblIsCreatOrderByPrefixion3 = new Label() { ID = "lblIsCreatOrderByPrefixion3" };
        RefComboBox ddlVoucherDateBasis3 = new RefComboBox() { ID = "ddlVoucherDateBasis3", AllowAdd = false, AllowEdit = false, Width = new Unit("60px"), DropDownPanelID = "DropDownComboList1", ToolTip = "单据日期流水依据" };
        RefComboBox ddlPrefixionIntercept3 = new RefComboBox() { ID = "ddlPrefixionIntercept3", AllowAdd = false, AllowEdit = false, Width = new Unit("80px"), DropDownPanelID = "DropDownComboList1", OnRefChanged = "$T.ExcuteAction('OnInterceptRefChanged',3);" };



        Label lblSerialNoLength = new Label() { ID = "lblSerialNoLength" };
        /// <summary>
        /// Serial-number length, which is entered as text.
        /// </summary>
        TextBox txtSerialNoLength = new TextBox() { CssClass = "textbox_normal", Width = new Unit("120px"), ID = "txtSerialNoLength", AutoCompleteType = AutoCompleteType.Disabled };

        Label lblStartOrdenalNumber = new Label() { ID = "lblStartOrdenalNumber" };
        /// <summary>
        /// Starting serial number. GetCodingTypeDTO sends the stored value as text in the extra
        /// field newstartordenalnumber.
        /// </summary>
        TextBox txtStartOrdenalNumber = new TextBox() { CssClass = "textbox_normal", ID = "txtStartOrdenalNumber", Width = new Unit("101px"), AutoCompleteType = AutoCompleteType.Disabled };

        Label lblSeparator = new Label() { ID = "lblSeparator" };
        /// <summary>
        /// Separator choice. A change runs the client action OnSeparatorChange.
        /// </summary>
        RefComboBox ddlSeparator = new RefComboBox() { ID = "ddlSeparator", AllowAdd = false, AllowEdit = false, Width = new Unit("120px"), DropDownPanelID = "DropDownComboList1", OnRefChanged = "$T.ExcuteAction('OnSeparatorChange');" };

        CheckBox chkIsEditable = new CheckBox() { ID = "chkIsEditable", Text = " " };
        Label lblIsEditable = new Label() { ID = "lblIsEditable" };
        Label lblManufactureControlByProcessTitle = new Label() { ID = "lblManufactureControlByProcessTitle" };
        Label Label16 = new Label() { ID = "Label16" };
        /// <summary>
        /// Label17 to Label19 carry a fixed " + " text that Page_PreLoad adds without any resource
        /// lookup.
        /// </summary>
        Label Label17 = new Label() { ID = "Label17", Text = " + " };
        Label Label18 = new Label() { ID = "Label18", Text = " + " };
        Label Label19 = new Label() { ID = "Label19", Text = " + " };

        /// <summary>
        /// Demo label whose text is set here; Page_PreLoad adds it without localizing.
        /// </summary>
        Label lblDemo = new Label() { ID = "lblDemo", Text = "示例：" };
        /// <summary>
        /// Preview boxes, one for each segment plus txtPreviewSeparator for the separator.
        /// </summary>
        TextBox txtPreview1 = new TextBox() { CssClass = "textbox_normal", ID = "txtPreview1", AutoCompleteType = AutoCompleteType.Disabled };
        TextBox txtPreview2 = new TextBox() { CssClass = "textbox_normal", ID = "txtPreview2", AutoCompleteType = AutoCompleteType.Disabled };
        TextBox txtPreview3 = new TextBox() { CssClass = "textbox_normal", ID = "txtPreview3", AutoCompleteType = AutoCompleteType.Disabled };
        TextBox txtPreviewSeparator = new TextBox() { CssClass = "textbox_normal", ID = "txtPreviewSeparator", AutoCompleteType = AutoCompleteType.Disabled };

        /// <summary>
        /// Login date as yyyy-MM-dd. Page_Load sets it and Page_LoadComplete sends it to the
        /// client, and it stays empty until Page_Load has run.
        /// </summary>
        protected string loginDate = string.Empty;
        #endregion

        /// <summary>
        /// Gives each control its text and tooltip from the SM global resources, then registers it
        /// with AddControls. A label and the input beside it mostly share one tooltip key, so
        /// hovering either shows the same hint.
        /// </summary>
        protected override void Page_PreLoad()
        {
            // The shared drop-down panel is added first, ahead of every combo box that refers to
            // it by DropDownPanelID.
            AddControls(DropDownComboList1);
            lblIsAutoCreate.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblIsAutoCreateToolTip").ToString(); lblIsAutoCreate.Text = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblIsAutoCreate").ToString(); AddControls(lblIsAutoCreate);
            ddlIsAutoCreate.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblIsAutoCreateToolTip").ToString(); AddControls(ddlIsAutoCreate);
            chkIsAutoFillBreakPoint.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblIsAutoFillBreakPoinToolTip").ToString(); AddControls(chkIsAutoFillBreakPoint);
            lblIsAutoFillBreakPoint.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblIsAutoFillBreakPoinToolTip").ToString(); lblIsAutoFillBreakPoint.Text = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblIsAutoFillBreakPoint").ToString(); AddControls(lblIsAutoFillBreakPoint);
            lblPrefixion1.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblPrefixion1ToolTip").ToString(); lblPrefixion1.Text = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblPrefixion1").ToString(); AddControls(lblPrefixion1);
            ddlPrefixion1.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblPrefixion1ToolTip").ToString(); AddControls(ddlPrefixion1);
            lblPrefixion1Length.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_PrefixionLengthToolTip").ToString(); lblPrefixion1Length.Text = GetGlobalResourceObject("SM", "SM_VoucherCoding_PrefixionLength").ToString(); AddControls(lblPrefixion1Length);
            txtPrefixion1Length.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_PrefixionLengthToolTip").ToString(); AddControls(txtPrefixion1Length);
            txtPrefixion1Content.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_PrefixionContentToolTip").ToString(); AddControls(txtPrefixion1Content);
            ddlPrefixionDate1.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_PrefixionDateToolTip").ToString(); AddControls(ddlPrefixionDate1);
            chkIsCreatOrderByPrefixion1.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_IsCreatOrderByPrefixionToolTip").ToString(); AddControls(chkIsCreatOrderByPrefixion1);
            lblIsCreatOrderByPrefixion1.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_IsCreatOrderByPrefixionToolTip").ToString(); lblIsCreatOrderByPrefixion1.Text = GetGlobalResourceObject("SM", "SM_VoucherCoding_IsCreatOrderByPrefixion").ToString(); AddControls(lblIsCreatOrderByPrefixion1);
            // No resource lookup here, so the date-basis box keeps the tooltip from its field
            // initializer.
            AddControls(ddlVoucherDateBasis1);
            // The intercept box reuses the auto-create tooltip key rather than a key of its own.
            ddlPrefixionIntercept1.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblIsAutoCreateToolTip").ToString(); AddControls(ddlPrefixionIntercept1);

            lblPrefixion2.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblPrefixion2ToolTip").ToString(); lblPrefixion2.Text = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblPrefixion2").ToString(); AddControls(lblPrefixion2);
            ddlPrefixion2.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblPrefixion2ToolTip").ToString(); AddControls(ddlPrefixion2);
            lblPrefixion2Length.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_PrefixionLengthToolTip").ToString(); lblPrefixion2Length.Text = GetGlobalResourceObject("SM", "SM_VoucherCoding_PrefixionLength").ToString(); AddControls(lblPrefixion2Length);
            txtPrefixion2Length.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_PrefixionLengthToolTip").ToString(); AddControls(txtPrefixion2Length);
            txtPrefixion2Content.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_PrefixionContentToolTip").ToString(); AddControls(txtPrefixion2Content);
            ddlPrefixionDate2.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_PrefixionDateToolTip").ToString(); AddControls(ddlPrefixionDate2);
            chkIsCreatOrderByPrefixion2.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_IsCreatOrderByPrefixionToolTip").ToString(); AddControls(chkIsCreatOrderByPrefixion2);
            lblIsCreatOrderByPrefixion2.Text = GetGlobalResourceObject("SM", "SM_VoucherCoding_IsCreatOrderByPrefixion").ToString(); lblIsCreatOrderByPrefixion2.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_IsCreatOrderByPrefixionToolTip").ToString(); AddControls(lblIsCreatOrderByPrefixion2);
            AddControls(ddlVoucherDateBasis2);
            ddlPrefixionIntercept2.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblIsAutoCreateToolTip").ToString(); AddControls(ddlPrefixionIntercept2);

            lblPrefixion3.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblPrefixion3ToolTip").ToString(); lblPrefixion3.Text = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblPrefixion3").ToString(); AddControls(lblPrefixion3);
            ddlPrefixion3.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblPrefixion2ToolTip").ToString(); AddControls(ddlPrefixion3);
            lblPrefixion3Length.Text = GetGlobalResourceObject("SM", "SM_VoucherCoding_PrefixionLength").ToString(); lblPrefixion3Length.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_PrefixionLengthToolTip").ToString(); AddControls(lblPrefixion3Length);
            txtPrefixion3Length.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_PrefixionLengthToolTip").ToString(); AddControls(txtPrefixion3Length);
            txtPrefixion3Content.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_PrefixionContentToolTip").ToString(); AddControls(txtPrefixion3Content);
            ddlPrefixionDate3.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_PrefixionDateToolTip").ToString(); AddControls(ddlPrefixionDate3);
            chkIsCreatOrderByPrefixion3.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_IsCreatOrderByPrefixionToolTip").ToString(); AddControls(chkIsCreatOrderByPrefixion3);
            lblIsCreatOrderByPrefixion3.Text = GetGlobalResourceObject("SM", "SM_VoucherCoding_IsCreatOrderByPrefixion").ToString(); lblIsCreatOrderByPrefixion3.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_IsCreatOrderByPrefixionToolTip").ToString(); AddControls(lblIsCreatOrderByPrefixion3);
            AddControls(ddlVoucherDateBasis3);
            ddlPrefixionIntercept3.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblIsAutoCreateToolTip").ToString(); AddControls(ddlPrefixionIntercept3);

            lblSerialNoLength.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblSerialNoLengthToolTip").ToString(); lblSerialNoLength.Text = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblSerialNoLength").ToString(); AddControls(lblSerialNoLength);
            txtSerialNoLength.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblSerialNoLengthToolTip").ToString(); AddControls(txtSerialNoLength);

            lblStartOrdenalNumber.Text = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblStartOrdenalNumber").ToString(); lblStartOrdenalNumber.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblStartOrdenalNumberToolTip").ToString(); AddControls(lblStartOrdenalNumber);
            txtStartOrdenalNumber.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblStartOrdenalNumberToolTip").ToString(); AddControls(txtStartOrdenalNumber);

            lblSeparator.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblSeparatorToolTip").ToString(); lblSeparator.Text = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblSeparator").ToString(); AddControls(lblSeparator);
            ddlSeparator.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblSeparatorToolTip").ToString(); AddControls(ddlSeparator);

            chkIsEditable.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblIsEditableToolTip").ToString(); AddControls(chkIsEditable);
            lblIsEditable.Text = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblIsEditable").ToString(); lblIsEditable.ToolTip = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblIsEditableToolTip").ToString(); AddControls(lblIsEditable);
            lblManufactureControlByProcessTitle.Text = GetGlobalResourceObject("SM", "SM_VoucherCoding_lblManufactureControlByProcessTitle").ToString(); AddControls(lblManufactureControlByProcessTitle);
            Label16.Text = GetGlobalResourceObject("SM", "SM_VoucherCoding_Label16").ToString(); AddControls(Label16);
            // These three are added with their literal " + " text unchanged.
            AddControls(Label17);
            AddControls(Label18);
            AddControls(Label19);

            // lblDemo keeps the text from its initializer.
            AddControls(lblDemo);
        }

        #region "Event"
        /// <summary>
        /// Publishes the login date to the page once loading completes. It relies on Page_Load
        /// having filled loginDate beforehand.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Queues a ReplaceTextResult whose Id is loginDate and whose Text is the formatted
            // date string.
            context.AddResults(new ReplaceTextResult[]
            {
                new ReplaceTextResult{Id = "loginDate" , Text = loginDate},
            });
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers this page type so the script proxies for its AjaxMethod members are
            // emitted on the page.
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(CodingSetting));
            // UserInfo is read from session, and its LoginDate is used directly on the next line.
            UserInfo loginInfo = SessionStateManager.GetSession<UserInfo>("UserInfo");
            // The yyyy-MM-dd format gives a fixed-width date, with a four-digit year and a
            // two-digit month and day, that client script can parse.
            this.loginDate = loginInfo.LoginDate.ToString("yyyy-MM-dd");
            new Ufida.T.SM.UIP.Base.BasePage().RegCtlCss(this);
            // The type query parameter is compared to "voucher" after ToLowerInvariant, so
            // "Voucher" or "VOUCHER" also match. A missing or empty value keeps the defaults set
            // in Page_PreLoad.
            string kind = this.Request.QueryString["type"];
            if (!String.IsNullOrEmpty(kind) && kind.ToLowerInvariant() == "voucher")
            {
                // The chained assignment sets the checkbox tooltip, the label tooltip and the
                // label text to one resource string. It replaces the values Page_PreLoad assigned
                // earlier in the request.
                this.chkIsAutoFillBreakPoint.ToolTip = this.lblIsAutoFillBreakPoint.ToolTip = this.lblIsAutoFillBreakPoint.Text = ResourceHelper.GetResourceValue("SM", "SM_VoucherCoding_IsAutoNoneOnAdding");
            }
        }

        private void ClearCache()
        {
            HttpContext.Current.Response.Buffer = true;
            HttpContext.Current.Response.ExpiresAbsolute = System.DateTime.Now.AddSeconds(-1);
            HttpContext.Current.Response.Expires = 0;
            HttpContext.Current.Response.CacheControl = "no-cache";
            HttpContext.Current.Response.AddHeader("Pragma", "No-Cache");
            HttpContext.Current.Response.Cache.SetCacheability(HttpCacheability.NoCache);
            HttpContext.Current.Response.Cache.SetExpires(DateTime.Now.AddSeconds(-1));
        }
        #endregion

        #region "Function"

        /// <summary>
        /// 获取单据类型的流水前缀
        /// </summary>
        /// <param name="nodeValue"></param>
        /// <returns></returns>
        [AjaxMethod]
        public DataTable GetPrefixionData(string nodeValue)
        {
            // Builds the table shape the client list expects: Id, Code and Name text columns.
            DataTable dt = new DataTable();
            dt.Columns.Add("Id");
            dt.Columns.Add("Code");
            dt.Columns.Add("Name");

            IVoucherTypeService service = ServiceFactory.getService() as IVoucherTypeService;
            // Each DTO from the service becomes one row. A null entry still adds a row with an
            // empty id and name, so the row count equals the number of items returned.
            foreach (CodingPrefixionDTO row in service.GetPrefixionByVoucher(nodeValue))
            {
                DataRow newrow = dt.NewRow();
                if (row != null)
                {
                    // The lowercase names still resolve because DataTable column lookup falls back
                    // to a case-insensitive match. Id receives the DTO's Code and Name receives
                    // its Name.
                    newrow["id"] = row.Code;
                    newrow["name"] = row.Name;
                }
                else
                {
                    newrow["id"] = string.Empty;
                    newrow["name"] = string.Empty;
                }
                // Code is left empty on every row, because the prefix code travels in Id instead.
                newrow["code"] = string.Empty;
                dt.Rows.Add(newrow);
            }
            return dt;
        }


        [AjaxMethod]
        public VoucherTypeDTO GetCodingTypeDTO(string nodeValue)
        {
            IVoucherTypeService voucher = ServiceFactory.getService() as IVoucherTypeService;
            // Loads the stored rule by id. It then copies StartOrdenalNumber as a string into the
            // extra field newstartordenalnumber, so the client gets the start number in that
            // separate field.
            VoucherTypeDTO dto = voucher.FindById(nodeValue) as VoucherTypeDTO;
            dto.SetFieldValue("newstartordenalnumber", dto.StartOrdenalNumber.ToString());
            return dto;
        }

        [AjaxMethod]
        public int GetGLVoucherCount()
        {
            IVoucherTypeService type = ServiceFactory.getService() as IVoucherTypeService;
            // Returns the service's count unchanged, with no caching on this page.
            return type.GetGLVoucherCount();
        }

        /// <summary>
        /// 保存编码规则
        /// </summary>
        /// <param name="url"></param>
        /// <param name="dto"></param>
        /// <returns></returns>
        [AjaxMethod]
        public string Save(string url, VoucherTypeDTO dto)
        {
            // Both services come from the same factory call and are cast to the needed interface.
            IVoucherTypeService service = ServiceFactory.getService() as IVoucherTypeService;
            IMutex mutex = ServiceFactory.getService() as IMutex;

            // The result is the string "true" on success. Otherwise it holds the mutex or
            // exception message, so the client has to compare the text rather than a bool.
            string result = "true";
            string kind;
            // The check is case-sensitive and needs the match after position 0. For example,
            // ".../CodingSetting.aspx?type=baseInfo&t=1" selects SYS0802, and any other URL
            // selects SYS0701.
            if (url.IndexOf("type=baseInfo") > 0)
            {
                kind = "SYS0802";
            }
            else
            {
                kind = "SYS0701";
            }
            try
            {
                // Reduces the URL to the key used for mutex registration. For example,
                // "/app/SM/CodingSetting.aspx?type=baseInfo&t=1" becomes
                // "app/SM/CodingSetting.aspx?type=baseInfo&t=1" after the trim, then
                // "SM/CodingSetting.aspx?type=baseInfo&t=1", then
                // "SM/CodingSetting.aspx?type=baseInfo".
                url = url.Trim('/');
                url = url.Substring(url.IndexOf('/') + 1);
                // Without any '&', LastIndexOf returns -1 and Substring throws. The general catch
                // returns that message, and finally runs with the partly trimmed URL.
                url = url.Substring(0, url.LastIndexOf('&'));
                // Swaps registrations for this key: it drops kind+"01" and takes kind, so the save
                // runs under kind. For example, SYS080201 is released and SYS0802 is registered.
                mutex.LogoutFunction(url, kind + "01");
                mutex.RegisterFunction(url, kind);
                // The rule is saved and VoucherHelper refreshed only after RegisterFunction(kind)
                // has returned without throwing.
                service.SaveCodeRule(dto);
                VoucherHelper.Refresh();
            }
            catch (MutexException mex)
            {
                // A mutex conflict returns the message the mutex service supplies instead of
                // "true".
                result = mex.MutexMessage;
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }
            finally
            {
                // Runs after success or failure. It drops the kind registration and re-registers
                // kind+"01", putting back the registration that was dropped before the save.
                mutex.LogoutFunction(url, kind);
                mutex.RegisterFunction(url, kind + "01");
            }
            return result;
        }

        /// <summary>
        /// 获取当前最大流水号
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public int GetMaxSerialNumber(VoucherTypeDTO dto)
        {
            IVoucherTypeService service = ServiceFactory.getService() as IVoucherTypeService;
            // The service returns the maximum serial as a string, which may be blank or contain
            // leading zeros.
            string number = service.GetMaxSerialNumber(dto);
            // A null, empty or whitespace-only result means no serial exists yet, so 0 is
            // returned.
            if (string.IsNullOrWhiteSpace(number))
                return 0;
            int n = 0;
            // TryParse leaves n at 0 when the text is not an integer. For example, "00012" gives
            // 12 while "A12" gives 0.
            int.TryParse(number, out n);
            return n;
        }

        #endregion

    }

}
