/*
 * Builds the cash-flow entry page. Field initializers and the constructor create a read-only grid,
 * a bold label, an amount span, a hidden field, a manual-allocation checkbox and three buttons.
 * Page_PreLoad adds them to the page, and CollectControls hands them to the inherited page logic
 * under fixed keys. The OK button's Ajax call goes through ProcessPostData to the current
 * controller's handler, so the posted page state is handled by the controller and not in this
 * class.
 */
using System.Collections.Generic;
using System.Drawing;
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Attributes;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Core;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.BAP.Web;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.GL.UIP.GLDoc;
using Ufida.T.UIP.Base.ExceptionHandler;

namespace Lanmeria.EAP.RWS.UIP.FI.GL.GLDoc
{
    public class CashFlowInput : CashFlowCommonPage
    {
        /// <summary>
        /// Empty container sized in Page_PreLoad to the same 220px height as the grid. It is
        /// exposed under the key divGrid.
        /// </summary>
        readonly HtmlGenericControl divGrid = new HtmlGenericControl("div"){ID = "divGrid"};
        readonly HiddenField HiddenField1 = new HiddenField{ID = "HiddenField1"};
        readonly TongGrid TongGrid1;
        readonly Label Label1 = new Label {ID = "Label1"};
        readonly HtmlGenericControl pureAmount = new HtmlGenericControl("span"){ID = "pureAmount"};
        /// <summary>
        /// Starts unchecked on each new page instance. Other code reaches it through the key
        /// chkCashflowByHand.
        /// </summary>
        readonly CheckBox ChkCashflowByHand = new CheckBox {ID = "ChkCashflowByHand", Checked = false};
        /// <summary>
        /// View state is off for all three buttons, so their state is not carried across postbacks
        /// by view state.
        /// </summary>
        readonly Button AutoAllocate = new Button {ID = "AutoAllocate", EnableViewState = false, CssClass = "btn_normal"};
        readonly Button BtnOK = new Button {ID = "BtnOK", EnableViewState = false, CssClass = "btn_normal"};
        readonly Button BtnCancel = new Button {ID = "BtnCancel", EnableViewState = false, CssClass = "btn_normal"};

        public CashFlowInput()
            : base()
		{
            // The grid is read-only, shows two rows per page, does not auto-select and has
            // resizable columns. It is built after the base constructor has run.
            TongGrid1 = new TongGrid
                             {
                                 ID = "TongGrid1", PageSize = 2, ShowRowCheckBox = false, Height = new Unit("220px"),
                                 Width = new Unit("97.5%"), ColumnSizeable = true, AutoSelect = false, ReadOnly = true
                             };
		}

        protected override void Page_PreLoad()
        {
            divGrid.AddStyle("height:220px;width:96%;margin-left:10px;");
            AddControls(divGrid);
            AddControls(HiddenField1);
            AddControls(TongGrid1);
            Label1.Font.Bold = true;
            Label1.Font.Size = new FontUnit("Small");
            AddControls(Label1);
            AddControls(pureAmount);

            ChkCashflowByHand.AddStyle("float:left;font-size: 13px; margin-left:12px;margin-bottom:2px;");
            AddControls(ChkCashflowByHand);
            AddControls(AutoAllocate);
            AddControls(BtnOK);
            AddControls(BtnCancel);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
			base.Page_LoadComplete(context);
        }

		protected override Dictionary<string, Control> CollectControls()
		{
            // The inherited logic finds each control by these keys, not by control ID. The grid is
            // registered as headGrid and the buttons under lower-case names, so renaming a key
            // breaks any lookup by that name.
            return new Dictionary<string, Control>
                   {                   
                       { "btnOk", BtnOK },				
				       { "btnCancel", BtnCancel },				
				       { "autoAllocate", AutoAllocate },				
				       { "headGrid", TongGrid1 },				
	                   { "divGrid", divGrid },
                       { "label", Label1 },
                       { "pureAmount", pureAmount },
                       { "hidField", HiddenField1 },
                       { "chkCashflowByHand", ChkCashflowByHand }
                   };
		}
        /// <summary>
        /// 确认
        /// </summary>
        [AjaxMethod]
        public PageLoadContext BtnOK_Click()
        {
            // Runs the controller's OK handler inside ProcessPostData and returns the resulting
            // context to the Ajax caller.
            return ProcessPostData(ctx => CurrentController.BtnOK_Click(ctx));
        }
	}
}
