/*
 * Cashier audit detail page that takes its behaviour from CashierAuditInfoController. It exposes
 * its grid, header and buttons through IGetCashierInfoControl, so code working against that
 * interface reaches them by property instead of by field. The constructor and field initializers
 * create the controls, and Page_PreLoad adds them to the page. The OK button's Ajax call goes
 * through ProcessPostData to the inherited Btn_OK_Click overload that takes a context.
 */
using System;
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Attributes;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Core;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.GL.UIP.GLDoc;
using Ufida.T.GL.Interface;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.UIP.WebConstants;
using System.Drawing;

namespace Lanmeria.EAP.RWS.UIP.FI.GL.GLDoc
{
    /// <summary>
    /// CashierAuditInfo 扩展键
    /// </summary>
    /// <keyword desc="关键字" >control(Btn_OK)</keyword>
    /// <keyword desc="关键字" >control(Btn_Cancel)</keyword>
    public class CashierAuditInfo : CashierAuditInfoController, IGetCashierInfoControl
    {
        readonly TongGrid TongGrid1;
		readonly DropDownGrid DropDownGrid1;
        readonly Button Btn_OK = new Button {ID = "Btn_OK", CssClass = "btn_normal"};
        /// <summary>
        /// The cancel button runs the client script cancel() first and returns its result from the
        /// click handler.
        /// </summary>
        readonly Button Btn_Cancel = new Button {ID = "Btn_Cancel", OnClientClick = "return cancel();", CssClass = "btn_normal"};
        /// <summary>
        /// 初始化
        /// </summary>
        public CashierAuditInfo()
            : base()
		{
            // The grid is editable, but adding, deleting and copying rows are all turned off, so
            // only existing cells can change. CurrentRowIndex -1 means no row starts as current.
            TongGrid1 = new TongGrid
                            {
                                ID = "TongGrid1", AddCopyData = false, ReadOnly = false, AllowCopyNew = false,
                                AllowAdd = false, AllowDelete = false, FillMargins = false, RowHeaderVisible = true,
                                ActiveCellColor = ColorTranslator.FromHtml("LightSteelBlue"), CurrentRowIndex = -1,
                                StatusBarVisible = false, ShowRowCheckBox = false, ColumnSizeable = true,
                                AutoSelect = false, Height = new Unit("350px"), Width = new Unit("98%")
                            };

		    // Added to the page in Page_PreLoad but not exposed through the interface.
		    DropDownGrid1 = new DropDownGrid {ID = "DropDownGrid1"};
		}

        protected override void Page_PreLoad()
        {
            AddControls(TongGrid1);
            AddControls(DropDownGrid1);
            AddControls(Btn_OK);
            AddControls(Btn_Cancel);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 点确定按钮
        /// </summary>
        [AjaxMethod]
        public PageLoadContext Btn_OK_Click()
        {
            // The lambda calls the overload that takes a PageLoadContext, not this parameterless
            // method, so there is no recursion.
            return ProcessPostData(ctx => Btn_OK_Click(ctx));
        }

        #region IGetCashierInfoControl 成员

        public Button BtnCancel
        {
            get
            {
                return this.Btn_Cancel;
            }
        }

        public Button BtnOK
        {
            get
            {
                return this.Btn_OK;
            }
        }

        public HtmlHead PageHeader
        {
            get
            {
                // The as cast yields null when Header is not an HtmlHead, so callers must allow
                // for a null header.
                return this.Header as HtmlHead;
            }
        }

        /// <summary>
        /// 获取实现页面的Grid
        /// </summary>
        public TongGrid CurrentGrid
        {
            get
            {
                return this.TongGrid1;
            }
        }
        #endregion
    }
}
