// 此类由工具自动生成，在保存过程中会丢失任何修改。
using System;
using System.Linq;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Ufida.T.EAP.DataStruct.Private.Context;
using T.Lanmeria.BIZ.Code;
using Lanmeria.EAP.RWS.Base;
using AccountValue = Ufida.T.SM.UIP.AccountValue;
using OptionsPage = Ufida.T.SM.UIP.OptionsPage;
namespace Lanmeria.EAP.RWS.UIP.SM.SetupAccount
{
	/// <summary>
	/// Server page for one step of the data-set setup wizard. It collects the costing mode, the
	/// costing timing, the cashier reconciliation account, the voucher type, the industry and the
	/// account coding level lengths. On the first request, Page_Load binds every list and then
	/// applies the stored values and locks through BindOptionValue. Later AjaxPro calls refresh the
	/// period lists, reload the level boxes, recompute which sections are shown (ButtonCall_Click)
	/// or save the entries to AccountValue (ButtonNext_Click). The controls are created in the
	/// constructor and registered in Page_PreLoad, so every handler below works on the same control
	/// instances held in the readonly fields.
	/// </summary>
	[AjaxPro.AjaxNamespace("FunctionEnabledOptions")]
	public class FunctionEnabledOptions : Ufida.T.EAP.UIP.Base.BasePage
	{
		/// <summary>
		/// Its AjaxPro handler, ButtonCall_Click, returns a map of control IDs to states. The map
		/// covers the voucher section and whatever the option validators add.
		/// </summary>
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button ButtonCall;
		/// <summary>
		/// Left layout cell, given a 361px width in Page_PreLoad. ButtonCall_Click overrides that
		/// width with "0px" in one case.
		/// </summary>
		private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlTableCell tdLeft;
		private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl fieldsetPriceMode;
		private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl fieldsetPriceOpportunity;
		private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl fieldsetCashierCheckAccount;
		/// <summary>
		/// Costing mode list. Page_PreLoad adds the values "0" and "1" with neither preselected,
		/// and SaveOptionsSession stores the selection as PriceMode.
		/// </summary>
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.RadioButtonList rblValuationMode;
		/// <summary>
		/// rbValuationTime and rbValuationTiming share the group name ValuationTime, so checking
		/// one clears the other on the client. While rbValuationTime is checked, SaveOptionsSession
		/// writes fixed values for every timing option.
		/// </summary>
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.RadioButton rbValuationTime;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.RadioButton rbValuationTiming;
		/// <summary>
		/// Shown and hidden together with tableValuationForFullMonAvg by the version check in
		/// Page_Load.
		/// </summary>
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblNoFullMonthlyAvg;
		/// <summary>
		/// When rbValuationTiming is checked, the selected value of this list is saved as
		/// AccountValueCycleType.
		/// </summary>
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.DropDownList DropDownListValuationClass;
		/// <summary>
		/// Period list for the first timing set. Page_Load fills it in mode "1", and its value is
		/// saved as AccountValueCycle.
		/// </summary>
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.DropDownList DropDownListValuation;
		/// <summary>
		/// Time text saved as PriceTimeTick when rbValuationTiming is checked.
		/// </summary>
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox txtPriceTimeTick;
		private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl tableValuationForFullMonAvg;
		private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl tableValuation;
		private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl fieldsetAccountCodingLevel;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label8;
		/// <summary>
		/// The ForFullMonAvg controls mirror the first timing set. They feed
		/// PriceCycleTypeForFullMonAvg, PriceCycleForFullMonAvg and PriceTimeTickForFullMonAvg.
		/// </summary>
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.DropDownList DropDownListValuationClassForFullMonAvg;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.DropDownList DropDownListValuationForFullMonAvg;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox txtPriceTimeTickForFullMonAvg;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label5;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblCashierCheckAccount;
		/// <summary>
		/// TextBox1 to TextBox15 each hold the length of one account coding level. LoadStepLength
		/// fills them from a dash-separated scheme and SaveAccountOptionToSession joins them back.
		/// Both methods find the boxes on Page.Form by ID, not through these fields.
		/// </summary>
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox TextBox1;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox TextBox2;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox TextBox3;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox TextBox4;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox TextBox5;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox TextBox6;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox TextBox7;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox TextBox8;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox TextBox9;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox TextBox10;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox TextBox11;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox TextBox12;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox TextBox13;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox TextBox14;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox TextBox15;
		/// <summary>
		/// Reconciliation account list that BindCashierCheckAccount fills from enum service values.
		/// Its selected value is saved as CashierCheckAccount.
		/// </summary>
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.DropDownList lstCashierCheckAccount;
		/// <summary>
		/// Voucher fieldset. Its visibility is decided in ButtonCall_Click from the Function option
		/// list.
		/// </summary>
		private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl fieldsetVoucher;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label1;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblVoucherType;
		/// <summary>
		/// Voucher type list with the fixed values "1" to "5". BindOptionValue may select the
		/// stored DocType and disable the list.
		/// </summary>
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.DropDownList DropDownListVoucherType;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblIndustryType;
		/// <summary>
		/// Industry list, with Name as text and Code as value. Changing the selection reloads the
		/// level boxes through LoadStepLength.
		/// </summary>
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.DropDownList DropDownListIndustryType;
		/// <summary>
		/// Switch for coding by trade kind. Its Checked and Enabled states decide which level boxes
		/// LoadStepLength makes read-only, so those states must be set before LoadStepLength runs.
		/// </summary>
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox cbIsSetAccountCodingByTradeKind;
		/// <summary>
		/// Holds the last non-empty scheme string given to LoadStepLength.
		/// </summary>
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.HiddenField HiddenFieldStepLength;
		/// <summary>
		/// Holds, as text, the used account depth computed in LoadStepLength. It is "0" whenever
		/// the trade-kind switch is enabled.
		/// </summary>
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.HiddenField hiddenFieldUsedStepLength;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Label4;
		/// <summary>
		/// Next button. Its AjaxPro handler saves both option groups and then asks the parent
		/// window to advance.
		/// </summary>
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button ButtonNext;
		private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton Button3;
		/// <summary>
		/// Not readonly, because BindOptionValue assigns it again when the constructor lookup gave
		/// null.
		/// </summary>
		private Ufida.T.SM.AccountOption.Interface.IAccountOptionService accOptionService;

		/// <summary>
		/// Creates every control with its ID and initial properties. Nothing is added to the page
		/// here; Page_PreLoad does that. The TextBoxN IDs must stay as they are, because the level
		/// methods look the boxes up by those IDs.
		/// </summary>
		public FunctionEnabledOptions()
		{
			ButtonCall = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button { CssClass = "btn_normal big", ID = "ButtonCall", Text = "ButtonCall" };
			tdLeft = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlTableCell { ID = "tdLeft" };
			fieldsetPriceMode = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl("fieldset") { ID = "fieldsetPriceMode" };
			fieldsetPriceOpportunity = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl("fieldset") { ID = "fieldsetPriceOpportunity" };
			fieldsetCashierCheckAccount = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl("fieldset") { ID = "fieldsetCashierCheckAccount" };
			rblValuationMode = new Lanmeria.EAP.TSystem.Web.UI.WebControls.RadioButtonList { ID = "rblValuationMode" };
			// Because this radio starts checked, SaveOptionsSession saves the fixed timing
			// defaults unless the user picks rbValuationTiming.
			rbValuationTime = new Lanmeria.EAP.TSystem.Web.UI.WebControls.RadioButton { ID = "rbValuationTime", GroupName = "ValuationTime", Checked = true };
			rbValuationTiming = new Lanmeria.EAP.TSystem.Web.UI.WebControls.RadioButton { ID = "rbValuationTiming", GroupName = "ValuationTime" };
			lblNoFullMonthlyAvg = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "lblNoFullMonthlyAvg" };
			DropDownListValuationClass = new Lanmeria.EAP.TSystem.Web.UI.WebControls.DropDownList { ID = "DropDownListValuationClass", Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("65"), AutoPostBack = true };
			DropDownListValuation = new Lanmeria.EAP.TSystem.Web.UI.WebControls.DropDownList { ID = "DropDownListValuation", Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("65") };
			txtPriceTimeTick = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox { ID = "txtPriceTimeTick", Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("38") };
			tableValuationForFullMonAvg = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl("fieldset") { ID = "tableValuationForFullMonAvg" };
			tableValuation = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl("fieldset") { ID = "tableValuation" };
			fieldsetAccountCodingLevel = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl("fieldset") { ID = "fieldsetAccountCodingLevel" };
			Label8 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Label8" };
			DropDownListValuationClassForFullMonAvg = new Lanmeria.EAP.TSystem.Web.UI.WebControls.DropDownList { ID = "DropDownListValuationClassForFullMonAvg", Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("65"), AutoPostBack = true };
			DropDownListValuationForFullMonAvg = new Lanmeria.EAP.TSystem.Web.UI.WebControls.DropDownList { ID = "DropDownListValuationForFullMonAvg", Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("65") };
			txtPriceTimeTickForFullMonAvg = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox { ID = "txtPriceTimeTickForFullMonAvg", Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("38") };
			Label5 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Label5" };
			lblCashierCheckAccount = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "lblCashierCheckAccount" };
			TextBox1 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox { ID = "TextBox1" };
			TextBox2 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox { ID = "TextBox2" };
			TextBox3 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox { ID = "TextBox3" };
			TextBox4 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox { ID = "TextBox4" };
			TextBox5 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox { ID = "TextBox5" };
			TextBox6 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox { ID = "TextBox6" };
			TextBox7 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox { ID = "TextBox7" };
			TextBox8 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox { ID = "TextBox8" };
			TextBox9 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox { ID = "TextBox9" };
			TextBox10 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox { ID = "TextBox10" };
			TextBox11 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox { ID = "TextBox11" };
			TextBox12 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox { ID = "TextBox12" };
			TextBox13 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox { ID = "TextBox13" };
			TextBox14 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox { ID = "TextBox14" };
			TextBox15 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox { ID = "TextBox15" };
			lstCashierCheckAccount = new Lanmeria.EAP.TSystem.Web.UI.WebControls.DropDownList { ID = "lstCashierCheckAccount", Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("100px") };
			fieldsetVoucher = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl("fieldset") { ID = "fieldsetVoucher" };
			Label1 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Label1" };
			lblVoucherType = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "lblVoucherType" };
			DropDownListVoucherType = new Lanmeria.EAP.TSystem.Web.UI.WebControls.DropDownList { ID = "DropDownListVoucherType", Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("185") };
			lblIndustryType = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "lblIndustryType" };
			DropDownListIndustryType = new Lanmeria.EAP.TSystem.Web.UI.WebControls.DropDownList { ID = "DropDownListIndustryType", Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("185"), AutoPostBack = true };
			// Starts checked, but on the first request BindOptionValue always overwrites Checked
			// from the stored option and the lock states.
			cbIsSetAccountCodingByTradeKind = new Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox { ID = "cbIsSetAccountCodingByTradeKind", Checked = true };
			HiddenFieldStepLength = new Lanmeria.EAP.TSystem.Web.UI.WebControls.HiddenField { ID = "HiddenFieldStepLength" };
			hiddenFieldUsedStepLength = new Lanmeria.EAP.TSystem.Web.UI.WebControls.HiddenField { ID = "hiddenFieldUsedStepLength" };
			Label4 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Label4" };
			// Clicking Next on the client runs the format check, the costing-mode check and the
			// validation in order, and it stops at the first one that fails.
			ButtonNext = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button { CssClass = "btn_normal big", ID = "ButtonNext", Text = "下一步", ValidationGroup = "Group1", OnClientClick = "if(!SetFormat()||!CheckPriceMode()||!validate()){return false;}" };
			Button3 = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton { ID = "Button3" };
			// The service is resolved through the factory with an as cast, so a service of another
			// type leaves this field null. BindOptionValue repeats the lookup before it uses the
			// field.
			accOptionService = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.SM.AccountOption.Interface.IAccountOptionService;
		}

		/// <summary>
		/// Styles each control, sets its caption from the global resources and registers it with
		/// AddControls. Each request constructs a new page object, so these steps build the control
		/// tree afresh every time, including the two costing mode items.
		/// </summary>
		protected override void Page_PreLoad()
		{
			// ButtonCall is hidden and serves only as a trigger for the ButtonCall_Click Ajax
			// round trip.
			ButtonCall.AddStyle("display: none");
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{ButtonCall});
			tdLeft.AddStyle("width: 361px; vertical-align: top;");
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{tdLeft});
			fieldsetPriceMode.AddStyle("padding: 1px;");
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{fieldsetPriceMode});
			fieldsetPriceOpportunity.AddStyle("padding: 1px;width:361px;");
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{fieldsetPriceOpportunity});
			fieldsetCashierCheckAccount.AddStyle(" margin-left: 3px;");
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{fieldsetCashierCheckAccount});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{rblValuationMode});
            // The two costing mode items are valued "0" and "1" and neither is selected. If no
            // selection is posted, SaveOptionsSession falls back to "1".
            Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem Option1 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem();
			Option1.Selected = false;
			Option1.Value = "0";
			Option1.Text = GetGlobalResourceObject("Account", "Account1308");
			rblValuationMode.Items.Add((Option1));
            Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem Option2 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem();
			Option2.Selected = false;
			Option2.Value = "1";
			Option2.Text = GetGlobalResourceObject("Account", "Account1309");
			rblValuationMode.Items.Add((Option2));
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{rblValuationMode});
            rbValuationTime.Text = GetGlobalResourceObject("Account", "Account1311");
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{rbValuationTime});
            rbValuationTiming.Text = GetGlobalResourceObject("Account", "Account1312");
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{rbValuationTiming});
            lblNoFullMonthlyAvg.Text = GetGlobalResourceObject("SM", "SM_OptionSetting_NoFullMonthlyAvg");
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{lblNoFullMonthlyAvg});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{DropDownListValuation});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{txtPriceTimeTick});
			// This fieldset is floated left at 168px. Page_Load later decides by version whether
			// it is visible.
			tableValuationForFullMonAvg.AddStyle("padding: 2px !important; width: 168px; border: none; float: left;");
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{tableValuationForFullMonAvg});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{tableValuation});
			fieldsetAccountCodingLevel.AddStyle("width: 300px; height: 265px;");
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{fieldsetAccountCodingLevel});
            Label8.Text = GetGlobalResourceObject("SM", "SM_OptionSetting_FullMonthlyAvg");
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{Label8});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{DropDownListValuationForFullMonAvg});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{txtPriceTimeTickForFullMonAvg});
            Label5.Text = GetGlobalResourceObject("SM", "SM_OptionSetting_CashierCheckAccount");
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{Label5});
			lblCashierCheckAccount.Font.Size = new Lanmeria.EAP.TSystem.Web.UI.WebControls.FontUnit("12px");
            lblCashierCheckAccount.Text = GetGlobalResourceObject("SM", "SM_OptionSetting_CashierCheckAccount");
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{lblCashierCheckAccount});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{lstCashierCheckAccount});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{TextBox1});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{TextBox2});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{TextBox3});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{TextBox4});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{TextBox5});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{TextBox6});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{TextBox7});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{TextBox8});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{TextBox9});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{TextBox10});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{TextBox11});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{TextBox12});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{TextBox13});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{TextBox14});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{TextBox15});
			fieldsetVoucher.AddStyle("width: 300px;");
			fieldsetVoucher.Attributes["class"] = "a";
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{fieldsetVoucher});
            Label1.Text = GetGlobalResourceObject("Account", "Account2083");
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{Label1});
            lblVoucherType.Text = GetGlobalResourceObject("Account", "Account2059");
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{lblVoucherType});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{DropDownListVoucherType});
            lblIndustryType.Text = GetGlobalResourceObject("Account", "Account2051");
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{lblIndustryType});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{DropDownListIndustryType});
            cbIsSetAccountCodingByTradeKind.Text = GetGlobalResourceObject("Account", "Account2053");
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{cbIsSetAccountCodingByTradeKind});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{HiddenFieldStepLength});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{hiddenFieldUsedStepLength});
            Label4.Text = GetGlobalResourceObject("Account", "Account2054");
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{Label4});
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{ButtonNext});
			// Cancel is a plain HTML input button. Only its style class and caption are set here,
			// and this page defines no server handler for it.
			Button3.Attributes["class"] = "btn_normal big";
			Button3.Value = GetGlobalResourceObject("Common", "CommonCancel");
			this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[]{Button3});
		}

		/// <summary>
		/// Adds one text replacement for each listed Account resource key. Each result pairs the ID
		/// "Resources.Account." plus the key with the localized text of that key.
		/// base.Page_LoadComplete runs only after all of them have been added.
		/// </summary>
		protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
		{
			context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult{Id = "Resources.Account.Account2045", Text = GetGlobalResourceObject("Account", "Account2045")}});
			context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult{Id = "Resources.Account.Account1307", Text = GetGlobalResourceObject("Account", "Account1307")}});
			context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult{Id = "Resources.Account.Account1310", Text = GetGlobalResourceObject("Account", "Account1310")}});
			context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult{Id = "Resources.Account.Account2040", Text = GetGlobalResourceObject("Account", "Account2040")}});
			context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult{Id = "Resources.Account.Account2041", Text = GetGlobalResourceObject("Account", "Account2041")}});
			context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult{Id = "Resources.Account.Account2042", Text = GetGlobalResourceObject("Account", "Account2042")}});
			context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult{Id = "Resources.Account.Account2083", Text = GetGlobalResourceObject("Account", "Account2083")}});
			context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult{Id = "Resources.Account.Account2059", Text = GetGlobalResourceObject("Account", "Account2059")}});
			context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult{Id = "Resources.Account.Account2051", Text = GetGlobalResourceObject("Account", "Account2051")}});
			context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult{Id = "Resources.Account.Account2054", Text = GetGlobalResourceObject("Account", "Account2054")}});
			context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult{Id = "Resources.Account.Account2055", Text = GetGlobalResourceObject("Account", "Account2055")}});
			context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult{Id = "Resources.Account.Account2058", Text = GetGlobalResourceObject("Account", "Account2058")}});
			context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult{Id = "Resources.Account.Account2056", Text = GetGlobalResourceObject("Account", "Account2056")}});
			context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[]{new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult{Id = "Resources.Account.Account2057", Text = GetGlobalResourceObject("Account", "Account2057")}});

			base.Page_LoadComplete(context);
		}

		protected void Page_Load(object sender, EventArgs e)
		{
            // Registration runs on every request, before the first-request binding, so the AjaxPro
            // methods of this type are registered whichever branch follows.
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(FunctionEnabledOptions));
			// Binding and loading the stored values happen only on the first request. Later
			// requests skip this block and keep the controls as posted.
			if (!IsPostBack)
			{
				// The industry list must be bound before BindOptionValue runs, because
				// BindOptionValue selects and locks values within that list.
				BingDropDownListIndustryType();
				// The voucher items must exist before BindOptionValue selects the stored DocType
				// among them.
				BindDropDownListVoucherType();
				// Mode "1" gives the first period list its seven fixed choices, with no default
				// selected.
				BingDropDownListValuation("1", DropDownListValuation);
				// Value "30" selects the item whose text is 31 under the zero-based mapping, the
				// last item, because the values run from "0" to "30".
				BingDropDownListValuation("2", DropDownListValuationForFullMonAvg, "30");
				BindCashierCheckAccount();
				// This runs after all the binders, so the stored values and locks it applies
				// replace the defaults they set.
				BindOptionValue();
			}

			// The as cast yields null when the current user is not a UserInfo. The build-info
			// branch then supplies the version.
			Ufida.T.EAP.DataStruct.Context.UserInfo user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo;
			// V2 is only a starting value, because both branches below overwrite it.
			Ufida.T.EAP.DataStruct.Context.VersionTypeEnum version = Ufida.T.EAP.DataStruct.Context.VersionTypeEnum.V2;
			
			//T+Start
			if (user != null)
			{
				version = user.VersionType;
			}
			else
			{
				// With no user in context, the product build info supplies the version instead.
				version = (Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.SM.Interface.IBuildInfo).GetProductBuildInfo().VersionType;
			}
			//T+End
			
			//V2xNoChange
			if ( version == Ufida.T.EAP.DataStruct.Context.VersionTypeEnum.V2)
			{
                // For V2 the full-month-average fieldset and its label are hidden, and every other
                // version shows them. This check runs on every request, postbacks included.
                tableValuationForFullMonAvg.Visible = false;
                lblNoFullMonthlyAvg.Visible = false;
			}
			else
			{
				tableValuationForFullMonAvg.Visible = true;
				lblNoFullMonthlyAvg.Visible = true;
			}
		}

		/// <summary>
		/// 绑定系统选项
		/// </summary>
		private void BindOptionValue()
		{
			// Reads DocType, TradeKind, IsSetAccountCodingByTradeKind and
			// AccountCodingLevelItemLength and applies each one to its control, locking it where
			// the function is no longer enabled. The industry service uses a direct cast, so a
			// factory result of another type throws InvalidCastException here.
			Ufida.T.SM.IndustryType.Interface.IIndustryType industryType = (Ufida.T.SM.IndustryType.Interface.IIndustryType)Ufida.T.EAP.Aop.ServiceFactory.getService();
			// This empty DTO is only a starting value. Every later read uses a DTO returned by
			// GetAccountInfo.
			Ufida.T.SM.AccountInfo.DTO.AccInformationDTO acc = new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO();

			// The service is fetched again here in case the constructor did not get it.
			if (accOptionService == null)
			{
                accOptionService = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.SM.AccountOption.Interface.IAccountOptionService;
			}

			// Each option whose function is no longer enabled is shown with its stored value and
			// locked, so a value already fixed cannot be changed on this page.
			if (!accOptionService.AccValidatFunctionEnabled("DocType"))
			{
				// GetAccountInfo is called with an empty first argument and the option name, and
				// only the Value of its result is used.
				acc = accOptionService.GetAccountInfo("", "DocType");
				DropDownListVoucherType.SelectedValue = acc.Value;
				DropDownListVoucherType.Enabled = false;
			}

			if (!accOptionService.AccValidatFunctionEnabled("TradeKind"))
			{
				acc = accOptionService.GetAccountInfo("", "TradeKind");
				// The stored TradeKind value is treated as an industry code and is checked against
				// the industry service before it is selected.
				Ufida.T.SM.IndustryType.DTO.IndustryTypeDTO industry = industryType.GetIndustryTypeByCode(acc.Value);
				// An industry code that is not in the list leaves the default selection in place,
				// but the list is still locked.
				if (industry != null)
				{
					DropDownListIndustryType.SelectedValue = industry.Code;
				}
				DropDownListIndustryType.Enabled = false;
			}

			if (!accOptionService.AccValidatFunctionEnabled("IsSetAccountCodingByTradeKind"))
			{
				// Locking the switch also makes LoadStepLength query the used account depth and
				// protect those levels.
				cbIsSetAccountCodingByTradeKind.Enabled = false;
			}
			// The stored value is read whether or not the switch was locked just above.
			acc = accOptionService.GetAccountInfo("", "IsSetAccountCodingByTradeKind");
			// The box is checked when the stored value is "1", or when both the industry list and
			// this switch are still editable. This means a new data set defaults to coding by
			// trade kind. It must run after the TradeKind block above, because that block may
			// disable the industry list.
			cbIsSetAccountCodingByTradeKind.Checked = ((acc.Value == "1") || (DropDownListIndustryType.Enabled && cbIsSetAccountCodingByTradeKind.Enabled)) ? true : false;

			// Loading the stored level lengths last means they overwrite what the industry change
			// handler filled in during BingDropDownListIndustryType.
			acc = accOptionService.GetAccountInfo("", "AccountCodingLevelItemLength");
			// An empty stored scheme leaves the boxes as the industry handler filled them, because
			// LoadStepLength ignores empty input.
			LoadStepLength(acc.Value);
		}

		/// <summary>
		/// AjaxPro entry for Next. ProcessPostData supplies a PageLoadContext to the overload that
		/// does the work, and this entry returns that context.
		/// </summary>
		[AjaxPro.AjaxMethod]
		public Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext ButtonNext_Click()
		{
			return this.ProcessPostData(
					delegate(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext ctx)
					{
						ButtonNext_Click(ctx);
					});
		}
		[AjaxPro.AjaxMethod]
		public Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext ButtonNext_Click(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
		{
			// "0" marks success. This overload sets no other code and catches nothing, so an
			// exception from the save calls leaves it.
			context.Code = "0";

			context.Data = this.Page.ClientScript.Scripts;
			// Both option groups are saved before the client is told to move on, so the next
			// wizard step can read them.
			SaveOptionsSession();

			// The coding options are saved second, under the AccountCoding group.
			SaveAccountOptionToSession();

			// The script calls Next on the parent window, so this page expects to run inside a
			// frame whose parent defines that function.
			String strscript = "parent.Next();";
			// 输出脚本 
			this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "Next", strscript);
			return context;
		}

		/// <summary>
		/// AjaxPro entry that runs the visibility check through ProcessPostData.
		/// </summary>
		[AjaxPro.AjaxMethod]
		public Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext ButtonCall_Click()
		{
			return this.ProcessPostData(
					delegate(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext ctx)
					{
						ButtonCall_Click(ctx);
					});
		}

		/// <summary>
		/// Recomputes which option controls are shown and returns them to the client as a map from
		/// control ID to state. It has no AjaxMethod attribute of its own and is reached through
		/// the wrapper above.
		/// </summary>
		public Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext ButtonCall_Click(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
		{
			context.Code = "0";
			try
			{
				// The Function group read from AccountValue is the only input to the voucher rule
				// below.
				System.Collections.Generic.IList<Ufida.T.SM.AccountInfo.DTO.AccInformationDTO> sysList = AccountValue.GetAccount(Ufida.T.SM.DTO.Account.AccountEnum.Function);
				Ufida.T.SM.FunctionEnableSetting.Interface.IFunctionEnable funcEnableService = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.SM.FunctionEnableSetting.Interface.IFunctionEnable;

				// The two validators fill this map first, the voucher rule then adds its entry,
				// and the client receives the final map.
				Dictionary<string, object> controlOperation = new Dictionary<string, object>();

				// Each call adds entries for one option group, Sys and then AccountCoding, to the
				// same dictionary. Each call also receives the page.
				OptionsPage.OptionsFuntionEnabledValidateForAjaxPro(this.Page, Ufida.T.SM.DTO.Account.AccountEnum.Sys, controlOperation);
				OptionsPage.OptionsFuntionEnabledValidateForAjaxPro(this.Page, Ufida.T.SM.DTO.Account.AccountEnum.AccountCoding, controlOperation);

				//VoucherType
				bool visibleVoucher = false;
				foreach (Ufida.T.SM.AccountInfo.DTO.AccInformationDTO info in sysList)
				{
					// Options whose data status is "FunPeriodChange" are ignored when deciding
					// whether the voucher section is shown.
					if (funcEnableService.GetDataStatus(info,2)!= "FunPeriodChange")
					{
						// The voucher section is shown as soon as any one of StdAccount, Ledger,
						// TUFO or Asset is switched on with the value "1".
						if ((((info.Name == "StdAccount")
										|| (info.Name == "Ledger"))
										|| (info.Name == "TUFO"))
										|| (info.Name == "Asset"))
						{
							// Only the exact string "1" counts. Any other value leaves the section
							// hidden unless another of the four options matches.
							if (info.Value == "1")
							{
								visibleVoucher = true;
								break;
							}
						}
					}
				}
				// An empty Function list leaves visibleVoucher false, so the voucher section is
				// hidden.
				fieldsetVoucher.Visible = visibleVoucher;
				// The voucher visibility computed here replaces any value the validators set for
				// that control, because the client applies controlOperation.
				if (controlOperation.ContainsKey("fieldsetVoucher"))
				{
					controlOperation["fieldsetVoucher"] = visibleVoucher;
				}
				else
				{
					controlOperation.Add("fieldsetVoucher", visibleVoucher);
				}

				// When all three left-hand fieldsets are hidden, the left column is collapsed to
				// zero width so it takes up no space.
				if (!fieldsetPriceMode.Visible && !fieldsetPriceOpportunity.Visible && !fieldsetCashierCheckAccount.Visible)
				{
					tdLeft.Attributes.CssStyle["width"] = "0px";
				}

				// Data is assigned after ConvertToResult, so the control map below is the Data
				// value returned to the caller.
				ConvertToResult((Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext)context);

				context.Data = new aj<System.Collections.Generic.Dictionary<string, object>>(controlOperation);
			}
			catch (Ufida.T.EAP.ErrorInfo.BusinessException tex)
			{
                // Only BusinessException is caught here, and any other exception type leaves this
                // method.
                string message = Ufida.T.BAP.Web.ExceptionHandler.ExceptionHandlerEngine.GetMessage(tex);
                // The message is escaped for JavaScript before it is embedded inside the
                // single-quoted alert argument.
                ClientScript.RegisterStartupScript(GetType(), "eee", "MessageBox.Alert('d','" + System.Web.HttpUtility.JavaScriptStringEncode(message) + "');", true);
                // After the alert script is registered, the exception handler chosen for tex is
                // run against the page.
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(tex).Handle(this);
				// "999" marks failure, and Message carries the raw exception text.
				context.Code = "999";
				context.Message = tex.Message;
			}
			return context;
		}

		/// <summary>
		/// 下拉列表（估值周期）事件
		/// </summary>
		[AjaxPro.AjaxMethod]
		public object DropDownListValuationClass_SelectedIndexChanged(string selectedValue)
		{
			// selectedValue is used as the mode. For example, "0" returns no items and disabled,
			// "1" returns the seven fixed choices and "2" returns 31 days valued "0" to "30".
			return BingDropDownListValuationForAjax(selectedValue);
		}

		[AjaxPro.AjaxMethod]
		public object DropDownListValuationClassForFullMonAvg_SelectedIndexChanged(string selectedValue)
		{
			// Uses the same helper as the handler above, so the full-month-average list gets the
			// same choices for the same mode.
			return BingDropDownListValuationForAjax(selectedValue);
		}

		/// <summary>
		/// Server-side change handler, which BingDropDownListIndustryType also calls directly after
		/// binding. It reloads the level boxes from the StepLength of the selected industry. No
		/// selection, or a code the service does not know, leaves the boxes unchanged.
		/// </summary>
		protected void DropDownListIndustryType_SelectChanged(object sender, EventArgs e)
		{
			Ufida.T.SM.IndustryType.Interface.IIndustryType industryType = (Ufida.T.SM.IndustryType.Interface.IIndustryType)Ufida.T.EAP.Aop.ServiceFactory.getService();
			if (DropDownListIndustryType.SelectedItem != null)
			{
                // The code comes from the list's own selection here, unlike the AjaxPro overload,
                // which uses the value the client passes.
                Ufida.T.SM.IndustryType.DTO.IndustryTypeDTO industry = industryType.GetIndustryTypeByCode(DropDownListIndustryType.SelectedValue);
				if (industry != null)
				{
					// StepLength is passed as the scheme string, and an empty one leaves the boxes
					// untouched.
					LoadStepLength(industry.StepLength);
				}
			}
		}

		/// <summary>
		/// AjaxPro entry for an industry change made on the client, with the new code passed as
		/// selectedValue.
		/// </summary>
		[AjaxPro.AjaxMethod]
		public Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext DropDownListIndustryType_SelectChanged(string selectedValue)
		{
			return this.ProcessPostData(
					delegate(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext ctx)
					{
						DropDownListIndustryType_SelectChanged(selectedValue, ctx);
					});
		}

		/// <summary>
		/// Looks up selectedValue but still requires the server list to have a selected item. Any
		/// exception is caught, handled against the page and reported with code "999".
		/// </summary>
		protected Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext DropDownListIndustryType_SelectChanged(string selectedValue, Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
		{
			context.Code = "0";
			try
			{
				context.Data = this.Page.ClientScript.Scripts;
				Ufida.T.SM.IndustryType.Interface.IIndustryType industryType = (Ufida.T.SM.IndustryType.Interface.IIndustryType)Ufida.T.EAP.Aop.ServiceFactory.getService();
				if (DropDownListIndustryType.SelectedItem != null)
				{
                    // A code the service does not know returns null, and the level boxes keep
                    // their current values.
                    Ufida.T.SM.IndustryType.DTO.IndustryTypeDTO industry = industryType.GetIndustryTypeByCode(selectedValue);
					if (industry != null)
					{
						LoadStepLength(industry.StepLength);
					}
				}
				// Results are converted into the context only when no exception was thrown.
				ConvertToResult((Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext)context);
			}
			catch (Exception ex)
			{
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
				context.Code = "999";
				context.Message = ex.Message;
			}
			return context;
		}



		/// <summary>
		/// 加载科目段部分
		/// </summary>
		/// <param name="stepLength"></param>
		private void LoadStepLength(string stepLength)
		{
			//需要控制科目编码方案文本框是否可写（1、二代，行业设置开启，编辑模式；2、二代，行业设置在新建模式下只要是有会计科目就不能编辑（新建模式下提示是否重建科目或者需要先删除）；3、一代，如果已经使用科目，不能录入，只读（新建模式，编辑模式））
			int cnt = 0;
			// The used account depth is queried only when the trade-kind switch is locked.
			// Otherwise cnt stays 0 and no level is protected by depth.
			if (!cbIsSetAccountCodingByTradeKind.Enabled)
			{
				// The depth returned here is written to hiddenFieldUsedStepLength and compared
				// with each level index in the loop below.
				cnt = (Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.AA.FI.Interface.IAccountService).GetAccountMaxDepth();
			}
			// An empty or null stepLength leaves every textbox and both hidden fields unchanged.
			if (!string.IsNullOrEmpty(stepLength))
			{
				// The scheme is stored as given, before splitting. For example, "4--2" is kept as
				// is, and after the split TextBox2 is left empty while TextBox3 gets 2.
				HiddenFieldStepLength.Value = stepLength;
				// The step lengths are a dash-separated list with one entry per coding level. For
				// example, "4-2-2" fills TextBox1 to TextBox3 and clears TextBox4 to TextBox15.
				string[] arStep = stepLength.Split('-');
				// More than fifteen entries do not cause an error, because the loop stops at
				// fifteen and the extra entries are ignored.
				int cntStep = arStep.Length;
				// This is written only when stepLength is non-empty, so an empty scheme leaves the
				// earlier depth in the hidden field.
				hiddenFieldUsedStepLength.Value = cnt.ToString();
				// The page has exactly fifteen level boxes, TextBox1 to TextBox15, and they are
				// looked up by that ID pattern. Renaming them would silently skip a level.
				for (int i = 1; i <= 15; i++)
				{
					// The cast is direct, so a control with this ID that is not this TextBox type
					// throws. A missing ID gives null, and that level is skipped.
					Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox txtStep = (Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox)this.Page.Form.FindControl("TextBox" + i.ToString());
					if (txtStep != null)
					{
						if (i <= cntStep)
						{
							txtStep.Text = arStep[i - 1].ToString();
							// A box becomes read-only when the trade-kind coding switch is
							// checked. It also becomes read-only when that switch is locked and
							// the level index is within the depth already used. For example, with
							// cnt = 2 and the switch locked, levels 1 and 2 are read-only and
							// level 3 can be edited.
							if (cbIsSetAccountCodingByTradeKind.Checked || (!cbIsSetAccountCodingByTradeKind.Enabled && i <= cnt))
							{
								txtStep.Attributes.Remove("class");
								txtStep.Attributes["readOnly"] = "True";
								txtStep.Attributes["class"] = "txtReadonly";
							}
							else
							{
								txtStep.Attributes.Remove("class");
								txtStep.Attributes.Remove("readOnly");
								txtStep.Attributes["class"] = "txtEdit";
							}
						}
						else
						{
							// Levels beyond the supplied scheme are cleared and made editable, so
							// a shorter scheme does not leave stale values.
							txtStep.Attributes.Remove("readOnly");
							txtStep.Attributes["class"] = "txtEdit";
							txtStep.Text = string.Empty;
						}
					}
				}
			}
		}

		/// <summary>
		/// 绑定行业类型下拉框
		/// </summary>
		private void BingDropDownListIndustryType()
		{
			// Binds the industry list and then loads the levels of the first item. The direct cast
			// throws if the factory returns a service of another type.
			Ufida.T.SM.IndustryType.Interface.IIndustryType industryType = (Ufida.T.SM.IndustryType.Interface.IIndustryType)Ufida.T.EAP.Aop.ServiceFactory.getService();
			System.Collections.Generic.IList<Ufida.T.SM.IndustryType.DTO.IndustryTypeDTO> list = industryType.GetIndustryTypeList();

			this.DropDownListIndustryType.DataSource = list;
			this.DropDownListIndustryType.DataTextField = "Name";
			this.DropDownListIndustryType.DataValueField = "Code";
			this.DropDownListIndustryType.DataBind();

			// With an empty industry list no handler runs. The level boxes then stay empty until
			// BindOptionValue loads the stored scheme.
			if (DropDownListIndustryType.Items.Count > 0)
			{
				// The first industry's step lengths are loaded straight after binding, so the
				// level boxes are not empty on first display.
				DropDownListIndustryType_SelectChanged(this.DropDownListIndustryType, new System.EventArgs());
			}
		}

		/// <summary>
		/// 绑定出纳对账科目
		/// </summary>
		private void BindCashierCheckAccount()
		{
			// Appends one item for each enum value, with Name as text and Id as value. The list is
			// not cleared first, so a second call would add every item again; Page_Load calls this
			// only on the first request.
			Ufida.T.EAP.Interface.IEnumService enumService = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.EAP.Interface.IEnumService;
			// The enum set is chosen by the fixed key "427". The Id of the chosen item is what
			// gets saved as CashierCheckAccount.
			Ufida.T.EAP.Domains.EnumItem[] enumItems = enumService.getEnumValues("427");
			foreach (Ufida.T.EAP.Domains.EnumItem enumItem in enumItems)
			{
				this.lstCashierCheckAccount.Items.Add(new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem(enumItem.Name, enumItem.Id));
			}
		}

		/// <summary>
		/// Appends five fixed voucher types valued "1" to "5", with captions from the Account
		/// resources. The list is not cleared first, so Page_Load calls this only on the first
		/// request.
		/// </summary>
		private void BindDropDownListVoucherType()
		{
			this.DropDownListVoucherType.Items.Add(new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem(ResourceHelper.GetResourceValue("Account", "Account2060"), "1"));
			this.DropDownListVoucherType.Items.Add(new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem(ResourceHelper.GetResourceValue("Account", "Account2061"), "2"));
			this.DropDownListVoucherType.Items.Add(new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem(ResourceHelper.GetResourceValue("Account", "Account2062"), "3"));
			this.DropDownListVoucherType.Items.Add(new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem(ResourceHelper.GetResourceValue("Account", "Account2063"), "4"));
			this.DropDownListVoucherType.Items.Add(new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem(ResourceHelper.GetResourceValue("Account", "Account4015"), "5"));
		}

		/// <summary>
		/// 保存系统选项
		/// </summary>
		private void SaveOptionsSession()
		{
			#region "Option Standard"

			//保存设置页面的记录，因为获取设置不在一个页面中
			System.Collections.Generic.IList<string> optionsName = OptionsPage.GetName();
			//全局系统选项
			System.Collections.Generic.IList<Ufida.T.SM.AccountInfo.DTO.AccInformationDTO> sysList = new System.Collections.Generic.List<Ufida.T.SM.AccountInfo.DTO.AccInformationDTO>();
			// Builds DTOs for the costing and reconciliation options that OptionsPage.GetName
			// lists, and stores them as the Sys group. A new DTO is created for each option, and
			// this variable only holds the one being filled.
			Ufida.T.SM.AccountInfo.DTO.AccInformationDTO accoutInfo;

			// Each option is saved only if the options page lists its name, so options that do not
			// apply to this data set are left out of the saved list.
			if (optionsName.Contains("PriceMode"))
			{
				accoutInfo = new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO();
				// The costing options use SysID "ST" with fixed InfoIDs. The reconciliation option
				// further down uses "RE".
				accoutInfo.SysID = "ST";
				accoutInfo.InfoID = "37";
				accoutInfo.Name = "PriceMode";
				accoutInfo.Caption = ResourceHelper.GetResourceValue("Account", "Account1307");
				accoutInfo.Type = "enum";
				// In this mode the costing mode is always saved as "1", whatever the radio list
				// shows. "1" is also used when nothing is selected.
				if (OptionsPage.IsTPlusPop)
				{
					accoutInfo.Value = "1";
				}
				else if (string.IsNullOrEmpty(this.rblValuationMode.SelectedValue))
				{
					accoutInfo.Value = "1";
				}
				else
				{
					accoutInfo.Value = this.rblValuationMode.SelectedValue;
				}

				accoutInfo.Default = "1";
				accoutInfo.IsVisible = true;
				accoutInfo.IsEnable = true;
				sysList.Add(accoutInfo);
			}

			// Listing PriceOpportunity adds seven options together: the timing choice, three for
			// the first timing set and three for the full-month-average set.
			if (optionsName.Contains("PriceOpportunity"))
			{
				accoutInfo = new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO();
				accoutInfo.SysID = "ST";
				accoutInfo.InfoID = "55";
				accoutInfo.Name = "PriceOpportunity";
				accoutInfo.Caption = ResourceHelper.GetResourceValue("Account", "Account1310");
				accoutInfo.Type = "enum";
				// When the first timing radio is checked, every timing value below is saved as its
				// fixed default and the dropdowns and text boxes are ignored. Otherwise the user's
				// entries are saved as given, without being checked here.
				accoutInfo.Value = this.rbValuationTime.Checked ? "0" : "1";
				// For example, with rbValuationTime checked this block saves PriceOpportunity "0",
				// PriceTimeTick "00:00", AccountValueCycleType "1", AccountValueCycle "1",
				// PriceCycleTypeForFullMonAvg "2", PriceCycleForFullMonAvg "31" and
				// PriceTimeTickForFullMonAvg "23:59".
				accoutInfo.Default = "0";
				accoutInfo.IsVisible = true;
				accoutInfo.IsEnable = true;
				sysList.Add(accoutInfo);

				accoutInfo = new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO();
				accoutInfo.SysID = "ST";
				accoutInfo.InfoID = "56";
				accoutInfo.Name = "PriceTimeTick";
				accoutInfo.Caption = ResourceHelper.GetResourceValue("Account", "Account1326");
				accoutInfo.Type = "string";
				accoutInfo.Value = this.rbValuationTime.Checked ? "00:00" : this.txtPriceTimeTick.Text;
				accoutInfo.Default = "00:00";
				accoutInfo.IsVisible = true;
				accoutInfo.IsEnable = true;
				sysList.Add(accoutInfo);

				accoutInfo = new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO();
				accoutInfo.SysID = "ST";
				accoutInfo.InfoID = "415";
				accoutInfo.Name = "AccountValueCycleType";
				accoutInfo.Caption = ResourceHelper.GetResourceValue("Account", "Account2040");
				accoutInfo.Type = "enum";
				accoutInfo.Value = this.rbValuationTime.Checked ? "1" : this.DropDownListValuationClass.SelectedValue;
				accoutInfo.Default = "2";
				accoutInfo.IsVisible = true;
				accoutInfo.IsEnable = true;
				sysList.Add(accoutInfo);

				accoutInfo = new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO();
				accoutInfo.SysID = "ST";
				accoutInfo.InfoID = "416";
				accoutInfo.Name = "AccountValueCycle";
				accoutInfo.Caption = ResourceHelper.GetResourceValue("Account", "Account2041");
				accoutInfo.Type = "int";
				// With rbValuationTiming checked, this is the Value of the period list. For a list
				// bound in mode "1", it is one of "0" to "6".
				accoutInfo.Value = this.rbValuationTime.Checked ? "1" : this.DropDownListValuation.SelectedValue;
				accoutInfo.Default = "1";
				accoutInfo.IsVisible = true;
				accoutInfo.IsEnable = true;
				sysList.Add(accoutInfo);

				accoutInfo = new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO();
				accoutInfo.SysID = "ST";
				accoutInfo.InfoID = "368";
				accoutInfo.Name = "PriceCycleTypeForFullMonAvg";
				accoutInfo.Caption = "全月平均计价周期类型";
				accoutInfo.Type = "enum";
				accoutInfo.Value = this.rbValuationTime.Checked ? "2" : this.DropDownListValuationClassForFullMonAvg.SelectedValue;
				accoutInfo.Default = "2";
				accoutInfo.IsVisible = true;
				accoutInfo.IsEnable = true;
				sysList.Add(accoutInfo);

				accoutInfo = new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO();
				accoutInfo.SysID = "ST";
				accoutInfo.InfoID = "369";
				accoutInfo.Name = "PriceCycleForFullMonAvg";
				accoutInfo.Caption = "全月平均计价周期";
				accoutInfo.Type = "int";
				accoutInfo.Value = this.rbValuationTime.Checked ? "31" : this.DropDownListValuationForFullMonAvg.SelectedValue;
				accoutInfo.Default = "31";
				accoutInfo.IsVisible = true;
				accoutInfo.IsEnable = true;
				sysList.Add(accoutInfo);

				accoutInfo = new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO();
				accoutInfo.SysID = "ST";
				accoutInfo.InfoID = "370";
				accoutInfo.Name = "PriceTimeTickForFullMonAvg";
				accoutInfo.Caption = "全月计价时间点";
				accoutInfo.Type = "string";
				accoutInfo.Value = this.rbValuationTime.Checked ? "23:59" : this.txtPriceTimeTickForFullMonAvg.Text;
				accoutInfo.Default = "23:59";
				accoutInfo.IsVisible = true;
				accoutInfo.IsEnable = true;
				sysList.Add(accoutInfo);
			}

			if (optionsName.Contains("CashierCheckAccount"))
			{
				accoutInfo = new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO();
				accoutInfo.SysID = "RE";
				accoutInfo.InfoID = "661";
				accoutInfo.Name = "CashierCheckAccount";
				accoutInfo.Caption = ResourceHelper.GetResourceValue("SM", "SM_OptionSetting_CashierCheckAccount");
				accoutInfo.Type = "enum";
				// The selected value is saved as the list returns it. The Default of "1746" is
				// recorded on the DTO but is not applied by this method.
				accoutInfo.Value = this.lstCashierCheckAccount.SelectedValue;
				accoutInfo.Default = "1746";
				accoutInfo.IsVisible = true;
				accoutInfo.IsEnable = true;
				sysList.Add(accoutInfo);
			}
            // The settings are kept through AccountValue because the wizard collects them across
            // several pages. They are stored under Sys here, while the coding options are stored
            // under AccountCoding.
            AccountValue.SaveAccount(Ufida.T.SM.DTO.Account.AccountEnum.Sys, sysList);

			#endregion
		}

		/// <summary>
		/// 保存科目编码相关选项
		/// </summary>
		private void SaveAccountOptionToSession()
		{
			#region "Option Standard"

			// Builds DTOs for the coding options that OptionsPage.GetName lists, in the order
			// IsSetAccountCodingByTradeKind, DocType, AccountCodingLevelItemLength, TradeKind, and
			// stores them as the AccountCoding group under SysID "FI". Values are read from the
			// controls whether or not BindOptionValue disabled them.
			Ufida.T.SM.AccountInfo.DTO.AccInformationDTO accoutInfo;

			//保存设置页面的记录，因为获取设置不在一个页面中
			System.Collections.Generic.IList<Ufida.T.SM.AccountInfo.DTO.AccInformationDTO> sysList = new System.Collections.Generic.List<Ufida.T.SM.AccountInfo.DTO.AccInformationDTO>();
			System.Collections.Generic.IList<string> optionsName = OptionsPage.GetName();

			//全局系统选项
			if (optionsName.Contains("IsSetAccountCodingByTradeKind"))
			{
				accoutInfo = new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO();
				accoutInfo.SysID = "FI";
				accoutInfo.InfoID = "459";
				accoutInfo.Name = "IsSetAccountCodingByTradeKind";
				accoutInfo.Caption = ResourceHelper.GetResourceValue("Account", "Account2053");
				accoutInfo.Type = "bool";
				// The checkbox is saved as "1" or "0". BindOptionValue compares the stored value
				// against "1" when it reads it back.
				accoutInfo.Value = this.cbIsSetAccountCodingByTradeKind.Checked ? "1" : "0";
				accoutInfo.Default = "0";
				accoutInfo.IsVisible = true;
				accoutInfo.IsEnable = true;
				sysList.Add(accoutInfo);
			}
			//凭证类型：
			if (optionsName.Contains("DocType"))
			{
				accoutInfo = new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO();
				accoutInfo.SysID = "FI";
				accoutInfo.InfoID = "460";
				accoutInfo.Name = "DocType";
				accoutInfo.Caption = ResourceHelper.GetResourceValue("Account", "Account2059");
				accoutInfo.Type = "enum";
				accoutInfo.Value = this.DropDownListVoucherType.SelectedValue;
				accoutInfo.Default = "0";
				accoutInfo.IsVisible = true;
				accoutInfo.IsEnable = true;
				sysList.Add(accoutInfo);
			}

			//科目段
			if (optionsName.Contains("AccountCodingLevelItemLength"))
			{
				// Non-empty level boxes are joined with "-" and the trailing dash is removed. For
				// example, boxes holding 4, 2 and 2 give "4-2-2". Empty boxes in the middle are
				// skipped, not kept as gaps, and all boxes empty gives "".
				string stepLengt = string.Empty;
				// Boxes are read in level order from 1 to 15, and a box that cannot be found is
				// skipped like an empty one.
				for (int i = 1; i <= 15; i++)
				{
					Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox txtStep = (Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox)this.Page.Form.FindControl("TextBox" + i.ToString());
					if (txtStep != null)
					{
						if (txtStep.Text != "")
						{
							stepLengt += txtStep.Text + "-";
						}
					}
				}
				accoutInfo = new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO();
				accoutInfo.SysID = "FI";
				accoutInfo.InfoID = "442";
				accoutInfo.Name = "AccountCodingLevelItemLength";
				accoutInfo.Caption = ResourceHelper.GetResourceValue("Account", "Account2057");
				accoutInfo.Type = "string";
				// Each non-empty box adds exactly one dash, so TrimEnd removes the single trailing
				// dash. For example, "4-2-2-" becomes "4-2-2".
				accoutInfo.Value = stepLengt.TrimEnd('-');
				accoutInfo.Default = "0";
				accoutInfo.IsVisible = true;
				accoutInfo.IsEnable = true;
				sysList.Add(accoutInfo);
			}

			//行业类型
			if (optionsName.Contains("TradeKind"))
			{
				accoutInfo = new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO();
				accoutInfo.SysID = "FI";
				accoutInfo.InfoID = "458";
				accoutInfo.Name = "TradeKind";
				accoutInfo.Caption = ResourceHelper.GetResourceValue("Account", "Account2051");
				accoutInfo.Type = "enum";
				// The industry Code, which is the list's value field, is saved rather than its
				// Name.
				accoutInfo.Value = this.DropDownListIndustryType.SelectedValue;
				accoutInfo.Default = "0";
				accoutInfo.IsVisible = true;
				accoutInfo.IsEnable = true;
				sysList.Add(accoutInfo);

			}
            AccountValue.SaveAccount(Ufida.T.SM.DTO.Account.AccountEnum.AccountCoding, sysList);

			#endregion Option Standard
		}

		#region  BingDropDownListValuation
		/// <summary>
		/// Rebuilds a period dropdown for mode m. "0" leaves it empty and disabled, "1" gives seven
		/// fixed choices valued "0" to "6", and "2" gives 31 day entries. Any other mode leaves it
		/// empty but enabled. defaultV is applied only in mode "2".
		/// </summary>
		private void BingDropDownListValuation(string m, Lanmeria.EAP.TSystem.Web.UI.WebControls.DropDownList listObj, string defaultV = "")
		{
			//根据估值方式不同将估值周期分类
			listObj.Enabled = true;
			// Clearing first lets a rebind replace the old items rather than append to them.
			listObj.Items.Clear();
			if (m == "0") //不计算
			{
				listObj.Enabled = false;
			}
			else if (m == "1") //按期初余额估值
			{
				listObj.Items.Add(new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem(ResourceHelper.GetResourceValue("Account", "Account1366"), "0"));
				listObj.Items.Add(new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem(ResourceHelper.GetResourceValue("Account", "Account1371"), "1"));
				listObj.Items.Add(new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem(ResourceHelper.GetResourceValue("Account", "Account1372"), "2"));
				listObj.Items.Add(new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem(ResourceHelper.GetResourceValue("Account", "Account1373"), "3"));
				listObj.Items.Add(new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem(ResourceHelper.GetResourceValue("Account", "Account1374"), "4"));
				listObj.Items.Add(new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem(ResourceHelper.GetResourceValue("Account", "Account1375"), "5"));
				listObj.Items.Add(new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem(ResourceHelper.GetResourceValue("Account", "Account1376"), "6"));
			}
			else if (m == "2") //按月末余额估值
			{
				for (int i = 1; i <= 31; i++)
				{
					// Text is the 1-based day number shown to the user, while Value is zero-based,
					// so day 31 is stored as "30". A default passed in defaultV must use the Value
					// form, not the Text.
					listObj.Items.Add(new Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem(i.ToString(), (i-1).ToString()));
				}
				// An empty default leaves the selection as the list sets it, and only mode "2"
				// reaches this check.
				if(!string.IsNullOrEmpty(defaultV))
				{
					listObj.SelectedValue=defaultV;
				}
			}
		}

		/// <summary>
		/// Mirrors BingDropDownListValuation for AjaxPro callers. It returns the items and the
		/// enabled flag to the client instead of filling a server control. The dictionary is keyed
		/// by display text, so two resource strings that resolve to the same text would make Add
		/// throw.
		/// </summary>
		private object BingDropDownListValuationForAjax(string m)
		{
			//根据估值方式不同将估值周期分类
			System.Collections.Generic.Dictionary<string, string> collection = new System.Collections.Generic.Dictionary<string, string>();
			bool enabled = true;
			if (m == "0") //不计算
			{
				enabled = false;
			}
			else if (m == "1") //按期初余额估值
			{
				collection.Add(ResourceHelper.GetResourceValue("Account", "Account1366"), "0");
				collection.Add(ResourceHelper.GetResourceValue("Account", "Account1371"), "1");
				collection.Add(ResourceHelper.GetResourceValue("Account", "Account1372"), "2");
				collection.Add(ResourceHelper.GetResourceValue("Account", "Account1373"), "3");
				collection.Add(ResourceHelper.GetResourceValue("Account", "Account1374"), "4");
				collection.Add(ResourceHelper.GetResourceValue("Account", "Account1375"), "5");
				collection.Add(ResourceHelper.GetResourceValue("Account", "Account1376"), "6");
			}
			else if (m == "2") //按月末余额估值
			{
				// No default is applied here. The defaultV handling exists only in the server-side
				// binder.
				for (int i = 1; i <= 31; i++)
				{
					// Same 1-based text and zero-based value mapping as the server-side binder.
					// Day 1 maps to "0" and day 31 maps to "30".
					collection.Add(i.ToString(), (i-1).ToString());
				}
			}
			// Mode "0" yields an empty collection with enabled false. An unknown mode yields an
			// empty collection with enabled true.
			return new ak<System.Collections.Generic.Dictionary<string, string>, bool>(collection, enabled);
		}
		#endregion
	}

}
