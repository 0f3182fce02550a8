/*
 * Shows a read-only grid of the deficit check table read from session under DeficitCheckTable,
 * with OK and Cancel buttons handled by client script. Page_Load turns off browser caching and
 * runs InitPage. InitPage applies the user's saved column layout on every request but binds the
 * session data only on the first request. The AuxInfo column is hidden when no row has a value in
 * it, and CurrencyName is hidden for accounts without multiple currencies. The account's deficit
 * control mode decides which buttons appear and what they say.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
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
    public class DeficitControlList : PageAspx
    {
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
            Height = new Unit("350px"),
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
            this.Response.Cache.SetNoStore();
            this.Response.AppendHeader("Pragma", "no-cache");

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
            // Runs on postbacks too; the buttons have view state turned off, so their text and
            // visibility would not carry over from the previous request.
            InitButtonSet();
        }
        #endregion PageStandard
        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindData()
        {
            // The session value must be an UFTable, or the cast throws; a missing value leaves the
            // grid unbound.
            object o = TPContext.Current.Session["DeficitCheckTable"];

            if (o != null)
            {
                DataTable data = ((Ufida.T.EAP.Data.UFTable)o).DataTable;

                bool isShowAuxInfo = false;
                // Stops at the first row whose AuxInfo is not DBNull. An empty table leaves the
                // flag false and hides the column. The table must have an AuxInfo column, or the
                // row indexer throws.
                foreach (DataRow dr in data.Rows)
                {
                    if (dr["AuxInfo"] != DBNull.Value)
                    {
                        isShowAuxInfo = true;
                        break;
                    }
                }
                if(!isShowAuxInfo)
                    TongGrid1.SetColumnVisible("AuxInfo", false);
                TongGrid1.DataSource = data;
                TongGrid1.DataBind();
            }
        }

        public void InitColumnSet(Ufida.T.EAP.WebControls.Grid.TongGrid griddoc)
        {
            string userName = BusinessContext.Current.UserInfo.UserName;
            // Loads the column layout saved for the current user under the DeficitControl scheme.
            ColumnSetHelp.SetGridColumns(griddoc, userName, string.Empty,
                                                "DeficitControl", string.Empty, string.Empty, string.Empty);
            if (!BusinessContext.Current.AccountInfo.HasMultiCurrency)
            {
                TongGrid1.SetColumnVisible("CurrencyName", false);
            }
        }

        public void InitButtonSet()
        {
            Title = GetGlobalResourceObject("GL", "GL_UA_00005").ToString();
            // Mode 0 shows both buttons with access keys Y and N. Any other mode shows only
            // Cancel, with a different text and no access key.
            if (BusinessContext.Current.AccountInfo.GlInfo.IsControlCapAndARAPDeficitMode == 0)
            {
                btnOK.Text = GetGlobalResourceObject("GL", "GL_UA_00008").ToString();
                btnCancel.Text = GetGlobalResourceObject("GL", "GL_UA_00004").ToString();
                btnOK.Visible = true;
                btnCancel.Visible = true;
                btnOK.ToolTip = btnOK.Text + "(Alt+Y)";
                btnCancel.ToolTip = btnCancel.Text + "(Alt+N)";
                btnOK.AccessKey = "Y";
                btnCancel.AccessKey = "N";
            }
            else
            {
                btnCancel.Text = GetGlobalResourceObject("GL", "GL_UA_00003").ToString();
                btnOK.Visible = false;
                btnCancel.Visible = true;
                btnCancel.ToolTip = btnCancel.Text + "(Alt+O)";
            }
            // These suffixes are added after the branch. In mode 0, a resource text "X" gives the
            // button text "X(Y)" and the tooltip "X(Alt+Y)". Each request has a new page instance,
            // so each suffix is added once.
            btnOK.Text += "(Y)";
            btnCancel.Text += "(N)";
            btnCancel.OnClientClick = "return cancleClickedHandle();";
            btnOK.OnClientClick = "return continueClickedHandle();";
        }

        public void InitData(Ufida.T.EAP.WebControls.Grid.TongGrid griddoc, DataTable o)
        {
            // A null table leaves the grid's current binding as it is.
            if (o != null)
            {
                griddoc.DataSource = o;
                griddoc.DataBind();
            }
        }

        #endregion
    }

}
