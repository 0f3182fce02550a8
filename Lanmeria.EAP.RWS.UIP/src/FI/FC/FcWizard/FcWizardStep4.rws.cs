/*
 * Builds step four of a navigator wizard. The step holds a padded grid container, a document type
 * reference combo box with its drop-down grid, and a hidden warning image. It also holds two
 * selects, one for the date source and one for the entry order. Page_PreLoad styles each control,
 * fills the two selects with fixed options and adds everything to the page. CollectControls passes
 * the field references themselves to the base step rather than the results of an ID lookup.
 */
using System.Collections.Generic;
using Ufida.T.DTO;
using CAP.Base.Elements;
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.Footstone.AmountControl;
using Lanmeria.EAP.RWS.Base;
using CAP.Base;
using Lanmeria.EAP.TSystem.Web.UI;
using Ufida.T.BAPReferenceWeb;
using Ufida.T.EAP.WebControls;
using Ufida.T.BAP.Web.Base;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;

namespace Lanmeria.EAP.RWS.UIP.FI.FC.FcWizard
{
    public class FcWizardStep4 : Ufida.T.BAP.Web.Navigator.NavigatorStepPage
    {
        readonly HtmlGenericControl gridContainer = new HtmlGenericControl("div")
        {
            ID = "gridContainer"
        };
        readonly DropDownComboList DropDownComboList1 = new DropDownComboList
        {
            ID = "DropDownComboList1"
        };
        readonly DropDownGrid DropDownGrid1 = new DropDownGrid
        {
            ID = "DropDownGrid1"
        };
        readonly HtmlGenericControl docTypeSpan = new HtmlGenericControl("span")
        {
            ID = "docTypeSpan"
        };
        readonly HtmlImage img1 = new HtmlImage
        {
            ID = "img1",
            Src = "../../../App_Themes/Ufida/images/alarm.gif",
            Alt = ""
        };
        /// <summary>
        /// DropDownPanelID refers to DropDownGrid1 by its ID string, so changing that control's ID
        /// means changing this value too; OnRefChanged names a client function, "change", and both
        /// ways of adding a document type are switched off.
        /// </summary>
        readonly RefComboBox DocType = new RefComboBox
        {
            ID = "DocType",
            AutoLoadData = true,
            Width = new Unit("200px"),
            RefAddButtonVisible = false,
            OnRefChanged = "change",
            AllowAdd = false,
            DropDownPanelID = "DropDownGrid1",
            DropDownStyle = EnumDropDownStyle.ComboBox,
            RefObject = "DocTypeDTO"
        };
        readonly HtmlSelect cbDocData2 = new HtmlSelect
        {
            ID = "cbDocData2"
        };
        readonly HtmlSelect EntryOrder = new HtmlSelect
        {
            ID = "EntryOrder"
        };


        protected override void Page_PreLoad()
        {
            gridContainer.AddStyle("height:260px;width:99%;padding-left:5px; padding-right:5px; padding-top:5px; padding-bottom:5px;");
            this.AddControls(this.gridContainer);
            this.AddControls(this.DropDownComboList1);
            this.AddControls(this.DropDownGrid1);
            docTypeSpan.AddStyle("font-size:12px;");
            this.AddControls(this.docTypeSpan);
            // visibility:hidden hides the image but keeps its space in the layout, so showing it
            // later does not shift the controls around it.
            img1.AddStyle("visibility:hidden;");
            this.AddControls(this.img1);
            this.AddControls(this.DocType);
            cbDocData2.AddStyle("width:200px");
            // The date source options carry the values "0", "1" and "2" for login date, document
            // date and audit date; none is marked selected, so a browser shows the first one,
            // login date. The variable gets a new ListItem before each Add, so each option is a
            // separate object.
            ListItem dateSourceItem = new ListItem();
            dateSourceItem.Value = "0";
            dateSourceItem.Text = "登录日期";
            cbDocData2.Items.Add(dateSourceItem);
            dateSourceItem = new ListItem();
            dateSourceItem.Value = "1";
            dateSourceItem.Text = "单据日期";
            cbDocData2.Items.Add(dateSourceItem);
            dateSourceItem = new ListItem();
            dateSourceItem.Value = "2";
            dateSourceItem.Text = "审核日期";
            cbDocData2.Items.Add(dateSourceItem);
            this.AddControls(this.cbDocData2);
            EntryOrder.AddStyle("width:200px");
            // The entry order options are "0" for by document date, "1" for by account, and "2"
            // for by debit or credit side and then by document date; "1" is preselected, so
            // ordering by account is the default.
            ListItem entryOrderItem = new ListItem();
            entryOrderItem.Value = "0";
            entryOrderItem.Text = "按单据日期排序";
            EntryOrder.Items.Add(entryOrderItem);
            entryOrderItem = new ListItem();
            entryOrderItem.Value = "1";
            entryOrderItem.Text = "按科目排序";
            entryOrderItem.Selected = true;
            EntryOrder.Items.Add(entryOrderItem);
            entryOrderItem = new ListItem();
            entryOrderItem.Value = "2";
            entryOrderItem.Text = "先按借贷方排序再按单据日期排序";
            EntryOrder.Items.Add(entryOrderItem);
            this.AddControls(this.EntryOrder);

        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            // Unlike the FCView pages, this dictionary is built from the field references, so no
            // entry depends on FindControl; DropDownComboList1 is added to the page but has no
            // entry here.
            return new Dictionary<string, Control>
            {
                { "gridContainer", this.gridContainer },
                { "docTypeSpan", this.docTypeSpan },

                { "DropDownGrid1", this.DropDownGrid1 },
                { "DocType", this.DocType },
                { "img1", this.img1 },

                { "cbDocData2", this.cbDocData2 },
                { "EntryOrder", this.EntryOrder }

            };
        }
    }
}
