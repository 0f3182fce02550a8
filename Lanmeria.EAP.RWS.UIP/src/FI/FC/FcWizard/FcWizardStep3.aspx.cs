/*
 * Builds the third wizard step. It holds two hidden flags set to "false", a padded grid container,
 * and a document-type reference combo with its drop-down panels. It also has an alarm image that
 * starts hidden and two select lists, one for the date basis and one for entry ordering.
 * Page_PreLoad styles the controls, fills both lists and adds everything to the page.
 * CollectControls returns the controls keyed by ID, except DropDownComboList2, and copies the
 * current user's data source and ID into public fields.
 */
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.BAP.Web.Base;
using Ufida.T.BAP.Web.Navigator;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.WebControls;
using System.Web;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System.Collections.Generic;

namespace Lanmeria.EAP.RWS.UIP.FI.FC.FcWizard
{
    // 类 FcWizardStep3 的摘要说明。
	public class FcWizardStep3:NavigatorStepPage
	{
		
        /// <summary>
        /// Both hidden fields hold the string "false" until something else changes them. Their
        /// dictionary keys differ in the case of the first letter, and Dictionary lookups are
        /// case-sensitive by default, so callers must match each key exactly.
        /// </summary>
        private readonly  HiddenField isMergePurchaseArrivalAndRdRecive = new HiddenField(){ID = "isMergePurchaseArrivalAndRdRecive", Value = "false"};
        private readonly  HiddenField IsMergePurchaseInvoiceAndRdRecive = new HiddenField(){ID = "IsMergePurchaseInvoiceAndRdRecive", Value = "false"};
        private readonly  HtmlGenericControl gridContainer = new HtmlGenericControl("div"){ID = "gridContainer"};
        private readonly  DropDownComboList DropDownComboList2 = new DropDownComboList(){ID = "DropDownComboList2"};
        private readonly  DropDownGrid DropDownGrid2 = new DropDownGrid(){ID = "DropDownGrid2"};
        private readonly  HtmlGenericControl docTypeSpan2 = new HtmlGenericControl("span"){ID = "docTypeSpan2"};
        private readonly  HtmlImage img2 = new HtmlImage(){ID = "img2", Src = "../../../App_Themes/Ufida/images/alarm.gif", Alt = ""};
        /// <summary>
        /// DropDownPanelID points at DropDownGrid2 by its ID string, so the two IDs must stay in
        /// step. The reference data is requested as DocTypeDTO, and the add button and adding are
        /// both disabled.
        /// </summary>
        private readonly  RefComboBox DocType2 = new RefComboBox(){ID = "DocType2", AutoLoadData = true, Width = new Unit("200px"), RefAddButtonVisible = false, OnRefChanged = "change", AllowAdd = false, DropDownPanelID = "DropDownGrid2", DropDownStyle = EnumDropDownStyle.日志样式, RefObject = "DocTypeDTO"};
		private readonly HtmlSelect cbDocData1 = new HtmlSelect() { ID = "cbDocData1" };
		private readonly HtmlSelect EntryOrder = new HtmlSelect() { ID = "EntryOrder" };

		public string dataSource = string.Empty;
		public string userId = string.Empty;

        /// <summary>
        /// 加载前事件
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(isMergePurchaseArrivalAndRdRecive);
            AddControls(IsMergePurchaseInvoiceAndRdRecive);
            gridContainer.AddStyle("width:98%;padding-left:5px; padding-right:5px; padding-top:5px; padding-bottom:5px;");
            AddControls(gridContainer);
            AddControls(DropDownComboList2);
            AddControls(DropDownGrid2);
            docTypeSpan2.AddStyle("font-size:12px;");
            AddControls(docTypeSpan2);
            // The alarm image is laid out but invisible from the start, so it keeps its space when
            // something later makes it visible.
            img2.AddStyle("visibility:hidden;");
            AddControls(img2);
            AddControls(DocType2);
            cbDocData1.AddStyle("width:200px");
            // The date-basis list gets the values 0, 1 and 2 in that order. No item is marked
            // Selected, so the browser shows the first item, value 0, initially.
            var tmp = new ListItem();
            tmp.Value = "0";
            tmp.Text = "登录日期";
            cbDocData1.Items.Add(tmp);
            tmp = new ListItem();
            tmp.Value = "1";
            tmp.Text = "单据日期";
            cbDocData1.Items.Add(tmp);
			tmp = new ListItem();
			tmp.Value = "2";
			tmp.Text = "审核日期";
			cbDocData1.Items.Add(tmp);
			AddControls(cbDocData1);

			EntryOrder.AddStyle("width:200px");
			tmp = new ListItem();
			tmp.Value = "0";
			tmp.Text = "按单据日期排序";
			EntryOrder.Items.Add(tmp);
			tmp = new ListItem();
			tmp.Value = "1";
			tmp.Text = "按科目排序";
			// Unlike cbDocData1, this list preselects value 1, so the second ordering option is
			// the default.
			tmp.Selected = true;
			EntryOrder.Items.Add(tmp);
			tmp = new ListItem();
			tmp.Value = "2";
			tmp.Text = "先按借贷方排序再按单据日期排序";
			EntryOrder.Items.Add(tmp);
			AddControls(EntryOrder);

		}

        /// <summary>
        /// Load 事件
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            var col = new Dictionary<string, Control>();
            col.Add("gridContainer", gridContainer);
            col.Add("isMergePurchaseArrivalAndRdRecive", isMergePurchaseArrivalAndRdRecive);
            col.Add("IsMergePurchaseInvoiceAndRdRecive", IsMergePurchaseInvoiceAndRdRecive);
            col.Add("docTypeSpan2", docTypeSpan2);
            col.Add("DropDownGrid2", DropDownGrid2);
            col.Add("DocType2", DocType2);
            col.Add("img2", img2);
			col.Add("cbDocData1", cbDocData1);
			col.Add("EntryOrder", EntryOrder);
			// Same user lookup as the first wizard step. The cast yields null for a non-UserInfo
			// user, and the fields stay empty until this method runs.
			var user = TPContext.Current.User as UserInfo;
            dataSource = user.DataSource;
            userId = user.UserID;
            return col;
        }


	}
}
