/*
 * Displays a read-only grid of the DataTable stored in session under MaxDeviationTable, with OK
 * and Cancel buttons whose clicks go to client handlers. On every request the page disables
 * browser caching, applies the user's saved MaxDeviationList column layout and sets the button
 * text and tooltips. The data is bound only on the first request. Both buttons are always visible,
 * and no column is hidden based on the data.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Smart.Web.UI.WebControls;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.VoucherExt.DTO.VO;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.TSystem.Web.UI.Design;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.BAP.Base;

using Ufida.T.FI.Web;

namespace Lanmeria.EAP.RWS.UIP.FI.GL.GLDoc
{
    public class MaxDeviationList : PageAspx
    {
        #region 控件
        private readonly TongGrid TongGrid1 = new TongGrid
        {
            ID = "TongGrid1",
            AddCopyData = false,
            AllowCopyNew = false,
            AllowAdd = true,
            AllowDelete = true,
            ReadOnly = true,
            FillMargins = false,
            RowHeaderVisible = true,
            ActiveCellColor = ColorTranslator.FromHtml("LightSteelBlue"),
            CurrentRowIndex = -1,
            StatusBarVisible = false,
            ShowRowCheckBox = false,
            ColumnSizeable = true,
            AutoSelect = false,
            Height = new Unit("300px"),
            Width = new Unit("100%")
        };

        private readonly Button btnOK = new Button
        {
            ID = "btnOK",
            Width = new Unit("60px"),
            EnableViewState = false,
            CssClass = "btn_normal"
        };

        private readonly Button btnCancel = new Button
        {
            ID = "btnCancel",
            Width = new Unit("60px"),
            EnableViewState = false,
            CssClass = "btn_normal"
        };
        #endregion

        protected override void Page_PreLoad()
        {
            AddControls(TongGrid1);
            AddControls(btnOK);
            AddControls(btnCancel);
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        #region PageMethods
        #region PageStandard
        protected void Page_Load(object sender, EventArgs e)
        {
            //禁用浏览器缓存
            this.Response.Expires = 0;
            // No-store, zero expiry and the no-cache Cache-Control value keep the browser from
            // reusing an old copy of the grid.
            this.Response.Cache.SetNoStore();
            this.Response.CacheControl = "no-cache";
            InitPage();
        }
        protected void InitPage()
        {
            InitColumnSet(TongGrid1);
            // 初始化数据
            if (!IsPostBack)
            {
                BindData();
            }
            // Runs on postbacks as well, because the buttons keep no view state and need their
            // text and visibility set again.
            InitButtonSet();
        }
        #endregion PageStandard
        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindData()
        {
            // The session value must itself be a DataTable, or the cast throws; null leaves the
            // grid unbound.
            object o = TPContext.Current.Session["MaxDeviationTable"];

            if (o != null)
            {
                DataTable data = (DataTable)o;
                TongGrid1.DataSource = data;
                TongGrid1.DataBind();
            }
        }

        public void InitColumnSet(Ufida.T.EAP.WebControls.Grid.TongGrid griddoc)
        {
            string userName = BusinessContext.Current.UserInfo.UserName;
            ColumnSetHelp.SetGridColumns(griddoc, userName, string.Empty,
                                                "MaxDeviationList", string.Empty, string.Empty, string.Empty);
        }

        public void InitButtonSet()
        {
            Title = GetGlobalResourceObject("GL", "GL_Doc_00208").ToString();
            btnOK.Text = GetGlobalResourceObject("GL", "GL_UA_00003").ToString();
            btnCancel.Text = GetGlobalResourceObject("GL", "GL_UA_00004").ToString();
            btnOK.Visible = true;
            btnCancel.Visible = true;
            // Tooltips are built before the suffix is added, so a resource text "X" gives the
            // tooltip "X(Alt+O)" and the button text "X(O)".
            btnOK.ToolTip = btnOK.Text + "(Alt+O)";
            btnCancel.ToolTip = btnCancel.Text + "(Alt+C)";
            btnCancel.OnClientClick = "return cancleClickedHandle();";
            btnOK.OnClientClick = "return continueClickedHandle();";
            btnOK.Text += "(O)";
            btnCancel.Text += "(C)";

        }

        #endregion
    }

}
