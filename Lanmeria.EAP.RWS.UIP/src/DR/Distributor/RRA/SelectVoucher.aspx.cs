/*
 * Voucher-selection page with a search panel, two grids and a row of action buttons, run by
 * TongPage and its controller. Page_PreLoad adds every control, and CollectControls maps each one
 * to a role key such as "grid" or "okButton". ConvertToResult moves grid2 inside the bodyList div
 * before the base conversion runs. The searchButton_Click AJAX method runs the controller's
 * search, then returns the row counts of both grids' DataTables.
 */
using Ufida.T.EAP.WebControls.Grid;
using System;
using System.Collections.Generic;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Ufida.T.BAP.Web.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.BAP.Web.Voucher.VoucherSelect;
using Control = Lanmeria.EAP.TSystem.Web.UI.Control;
using WebControl = Lanmeria.EAP.TSystem.Web.UI.WebControls.WebControl;
using Label = Lanmeria.EAP.TSystem.Web.UI.WebControls.Label;
using Button = Lanmeria.EAP.TSystem.Web.UI.WebControls.Button;
using PlaceHolder = Lanmeria.EAP.TSystem.Web.UI.WebControls.PlaceHolder;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using AjaxPro;
using System.Data;
using Ufida.T.EAP.SearchControl;
using Ufida.T.EAP.QueryExt.DTO;

namespace Lanmeria.EAP.RWS.UIP.DR.Distributor.RRA
{
    public class SelectVoucher : TongPage
    {
        private readonly HtmlGenericControl bodyList = new HtmlGenericControl("div") { ID = "bodyList" };
        private readonly PlaceHolder placeHolder = new PlaceHolder { ID = "placeHolder" };
        private readonly Label titleText = new Label { ID = "titleText" };
        private readonly SimpleSearchControl SimpleSearchControl1 = new SimpleSearchControl()
        {
            ID = "SimpleSearchControl1",
            SearchStyle = SearchStyle.QuerySchemeStyle,
            LayoutColumns = 3,
            IsAutoValidation = true,
            TitleWidth = new Unit("60px"),
            LayoutStyle=ItemLayoutStyle.HTable,
            IsFilterSetByGET = true,
            ControlWidth=new Unit("255px"),
            Height=new Unit("120px")
        };
        /// <summary>
        /// The tab indexes put SetFilter (0) before Search (100), and the bottom buttons
        /// (2000–2004) after both, in the order ColumnSet, ReturnRRAResult, Ok, Next, Cancel.
        /// </summary>
        private readonly Button Search = new Button { ID = "Search", OnClientClick = "return $$SearchClick();",TabIndex=100};
        private readonly Button SetFilter = new Button { ID = "SetFilter",OnClientClick="return $$FilterSetClick();",TabIndex=0 };
        private readonly TongGrid grid = new TongGrid()
        {
            ID = "grid",
            Height = new Unit("150px"),
        };
        private readonly TongGrid grid2 = new TongGrid() { ID = "grid2", Height = new Unit("205px") };

        private readonly Button ColumnSet = new Button { ID = "ColumnSet", TabIndex = 2000, OnClientClick = "return $$ColumnSetClick();" };
        private readonly Button ReturnRRAResult = new Button { ID = "ReturnRRAResult", TabIndex = 2001,AccessKey="O",OnClientClick="return $$ReturnRRAResult();",CssClass="btn_normal",Width=new Unit("120px") };
        private readonly Button Ok = new Button { ID="Ok",TabIndex = 2002,AccessKey="O",Width= new Unit("120px"),OnClientClick = "return $$OkClick();" };
        private readonly Button Next = new Button { ID = "Next", TabIndex = 2003, AccessKey = "O", OnClientClick = "return $$Next();",CssClass="btn_normal" };
        private readonly Button Cancel = new Button { CssClass="rightButton",ID = "Cancel", TabIndex = 2004, AccessKey = "C", OnClientClick = "return $$CancelClick();" };
        protected override void Page_PreLoad()
        {
            AddControls(bodyList);
            AddControls(placeHolder);
            AddControls(titleText);
            AddControls(SimpleSearchControl1);
            AddControls(Search);
            AddControls(SetFilter);
            AddControls(grid);
            AddControls(grid2);
            AddControls(ColumnSet);
            AddControls(ReturnRRAResult);
            AddControls(Ok);
            AddControls(Next);
            AddControls(Cancel);
        }
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        /// <summary>
        /// bodyList is registered under "grid2Container", which ties the div to the grid that
        /// ConvertToResult places inside it.
        /// </summary>
        protected override Dictionary<string, Control> CollectControls()
        {
            return new Dictionary<string, Control>()
            {
                {"searchControl", SimpleSearchControl1},
                {"searchButton", Search},
                {"okButton", Ok},
                {"cancelButton",Cancel},
                {"columnSetButton", ColumnSet},
                {"filterSetButton", SetFilter},
                {"grid2Container", bodyList}, 
                {"placeHolder", placeHolder}, 
                {"grid", grid},
                {"grid2", grid2}, 
                {"titleText", titleText},
                {"Next",Next},
                {"ReturnRRAResult",ReturnRRAResult}
            };
        }
        protected override string ViewName
        {
            get { return "voucherSelectView"; }
        }
        protected override void ConvertToResult(PageLoadContext context)
        {
            // 退换成grid2,所以直接放在bodyList里面
            bodyList.Controls.Add(grid2);
            // After grid2 is parented to bodyList, it is taken out of WebControls, so when
            // base.ConvertToResult runs, grid2 is held only as a child of bodyList.
            WebControls.Remove(grid2);
            base.ConvertToResult(context);
        }

        [AjaxMethod]
        public PageLoadContext searchButton_Click()
        {
            return this.ProcessPostData(searchButton_Click_Inner);
        }
        void searchButton_Click_Inner(PageLoadContext ctx)
        {
            // If the current controller is not a VoucherSelectControllerBase, no search runs, and
            // the counts below come from whatever data sources the grids already hold.
            var vsc = CurrentController as VoucherSelectControllerBase;
            vsc?.searchButton_Click();
            var predicateTable = grid.DataSource as DataTable;
            var mergedTable = grid2.DataSource as DataTable;
            // For example, 12 rows in grid's table and 3 in grid2's give { predicateCount = 12,
            // mergedCount = 3 } to the client.
            ctx.Data = new { predicateCount = predicateTable.Rows.Count, mergedCount = mergedTable.Rows.Count };
        }
    }
}
