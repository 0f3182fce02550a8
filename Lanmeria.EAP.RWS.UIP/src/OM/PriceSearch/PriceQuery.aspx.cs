/*
 * Serves a history price dialog for outsource expense voucher details. Page_Load registers the
 * Ajax type and stops quietly when the user is not logged in; otherwise it sets texts, styles and
 * then the data through InitPage. InitPage builds a filter from query string IDs and selects
 * fields from the user's column set. It then fetches history prices, numbers the rows, binds them
 * to the grid and hands the same table to SetFootValue. SetFootValue fills the highest, lowest,
 * average and latest price labels plus two hidden flags read by client script, and
 * GridColumnResized saves column widths back to the same column set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using AjaxPro;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.OM.Interface;
using Ufida.T.OM.Util;
using Ufida.T.EAP.WebControls.Input;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.FI.Interface;
using Ufida.T.SCM.Base;
using System.Data.SqlClient;
using Ufida.T.BAP.Base.Util;
using Ufida.T.DI.DTO;
using Ufida.T.UFML;
using Ufida.T.EAP.DataStruct.Context;

namespace Lanmeria.EAP.RWS.UIP.OM.PriceSearch
{
    [AjaxNamespace("PriceQuery")]
    public class PriceQuery : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        private readonly TongGrid GridDoc1;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblHighestPrice;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblLowestPrice;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblAvgPrice;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblMostPrice;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.HiddenField hdnIsMergeByTaxPrice;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.HiddenField hdnCanLookPrice;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label TipMessage;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnCancel;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnOk;

        /// <summary>
        /// Double-clicking a grid row calls the client function onRowDblClick, and the access keys
        /// c and o match the Alt shortcuts shown in the tooltips.
        /// </summary>
        public PriceQuery()
        {
            TongGrid grid = new TongGrid() { ID = "GridDoc1" };
            grid.ColumnSizeable = true;
            grid.Height = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("300px");
            grid.Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("99%");
            grid.OnRowDblClicked = "onRowDblClick";
            GridDoc1 = grid;
            lblHighestPrice = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label() { ID = "lblHighestPrice" };
            lblLowestPrice = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label() { ID = "lblLowestPrice" };
            lblAvgPrice = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label() { ID = "lblAvgPrice" };
            lblMostPrice = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label() { ID = "lblMostPrice" };
            hdnIsMergeByTaxPrice = new Lanmeria.EAP.TSystem.Web.UI.WebControls.HiddenField() { ID = "hdnIsMergeByTaxPrice" };
            hdnCanLookPrice = new Lanmeria.EAP.TSystem.Web.UI.WebControls.HiddenField() { ID = "hdnCanLookPrice" };
            TipMessage = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label() { ID = "TipMessage" };
            btnCancel = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() { ID = "btnCancel", OnClientClick = "return cancelClick();", AccessKey = "c", ToolTip = "取消(Alt+C)" };
            btnOk = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() { ID = "btnOk", OnClientClick = "return okClick();", AccessKey = "o", ToolTip = "确定(Alt+O)" };
        }

        /// <summary>
        /// 委外费用单业务逻辑接口
        /// </summary>
        private IOutSourceExpenseVoucher outSourceExpenseVoucher
        {
            // The service is looked up again on each access of this property, so no instance is
            // held by the page.
            get { return ServiceFactory.getService() as IOutSourceExpenseVoucher; }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                Utility_RWS.RegisterTypeForAjax(typeof(PriceQuery));

                // Throwing here is caught below, which skips culture, style and data setup when
                // the user is missing or not logged in.
                if (BusinessContext.Current.UserInfo == null || !BusinessContext.Current.UserInfo.IsLogin)
                {
                    throw new SessionException();
                }

                // InitPage runs last, after the texts and styles are set.
                InitCulture();
                InitStyle();
                InitPage();
            }
            catch (SessionException)
            {
                //代表Session已经过期
            }
        }

        protected override void Page_PreLoad()
        {
            // ClientPath tells the grid where its client files are, relative to this page.
            GridDoc1.Attributes.Add("ClientPath", @"..\..\UFControls");
            this.AddControls(GridDoc1);
            this.lblHighestPrice.AddStyle("color: #FF00FF;");
            this.AddControls(lblHighestPrice);
            this.lblLowestPrice.AddStyle("color: blue;");
            this.AddControls(lblLowestPrice);
            this.AddControls(lblAvgPrice);
            this.lblMostPrice.AddStyle("color: red;");
            this.AddControls(lblMostPrice);
            this.AddControls(hdnIsMergeByTaxPrice);
            this.AddControls(hdnCanLookPrice);
            this.AddControls(TipMessage);
            this.AddControls(btnCancel);
            this.AddControls(btnOk);
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            // Markup text "GridDoc1.ClientID" is replaced with the grid's runtime client ID, and
            // this result is added before the base call runs.
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "GridDoc1.ClientID",
                Text = GridDoc1.ClientID,
            });
            base.Page_LoadComplete(context);
        }

        private void InitStyle()
        {
            // A separate BasePage instance is used only to register control CSS on this page.
            BasePage page = new BasePage();
            page.RegCtlCss(this);
        }

        private void InitCulture()
        {
      

            btnCancel.Text = GetGlobalResourceObject("UA", "UA_Common_ClientTip_Cancel").ToString();
            btnOk.Text = GetGlobalResourceObject("UA", "UA_Common_ClientTip_OK").ToString();
            this.btnCancel.CssClass = "btn_normal";
            this.btnOk.CssClass = "btn_normal";
            this.Title = GetGlobalResourceObject("OM", "OM_PriceQuery_001").ToString();
            btnCancel.ToolTip = btnCancel.Text+"(Alt+C)";
            btnOk.ToolTip = btnOk.Text+"(Alt+O)";
        }

        /// <summary>
        /// Doubles single quotes so a value stays inside its quoted literal, for example O'Neil
        /// becomes O''Neil. Null passes through, and concatenating it adds nothing, which gives ''.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 页面初始化
        /// </summary>
        private void InitPage()
        {

            string partnerID = Request.QueryString["PartnerID"];
            string omOrgID = Request.QueryString["MarketingOrganID"];
            string inventoryID = Request.QueryString["InventoryID"];
            string unitID = Request.QueryString["UnitID"];
            string processID = Request.QueryString["ProcessID"];
            bool isUseSubUnit = false;
            string isSubUnit = Request.QueryString["isUseProcessSubUnit"];
            // A missing or unparsable value leaves isUseSubUnit false, because TryParse sets its
            // out value to false on failure.
            if (!Boolean.TryParse(isSubUnit, out isUseSubUnit))
            {
                if (Boolean.TrueString.Equals(isSubUnit, StringComparison.OrdinalIgnoreCase))
                {
                    isUseSubUnit = true;
                }
            }

            bool isMergeByTaxPrice = false;
            // Only the exact value "withTax" switches merging and the summary to the tax-inclusive
            // price.
            if (Request.QueryString["TaxType"] != null && Request.QueryString["TaxType"] == "withTax")
            {
                isMergeByTaxPrice = true;
            }

            // Starting with " 1=1 " lets every optional clause begin with " and ". For example,
            // inventory I1, unit U1 and partner P1 add an idinventory='I1' and idunit='U1' clause
            // and then idpartner='P1'. The unit is only filtered together with an inventory.
            string filter = " 1=1 ";
            if (!string.IsNullOrEmpty(inventoryID))
            {
                filter = filter + " and OutSourceExpenseVoucherDetailDTO.idinventory='" + EscapeFilterValue(inventoryID) + "' and OutSourceExpenseVoucherDetailDTO.idunit='" + EscapeFilterValue(unitID) + "' ";
            }

            //供应商订单价格查询历史价格
            if (!string.IsNullOrEmpty(partnerID))
            {
                filter = filter + " and OutSourceExpenseVoucher.idpartner='" + EscapeFilterValue(partnerID) + "'";
            }

            if (!string.IsNullOrEmpty(processID))
            {
                filter = filter + " and OutSourceExpenseVoucherDetailDTO.idProcess='" + EscapeFilterValue(processID) + "'";
            }

            //调用服务
            ColumnSetHelp.SetGridColumns(GridDoc1, BusinessContext.Current.UserInfo.UserID, "OMHistoryPrice", "OMHistoryPrice", string.Empty, string.Empty, string.Empty);
            // Column resizes call the client function OnGridColumnResize, and GridColumnResized is
            // the server side that stores the width.
            GridDoc1.OnColumnResize = "OnGridColumnResize";
            string selectField = ColumnSetHelp.GetSelectFieldsByColumnSet("OutSourceExpenseVoucherDetailDTO", "OMHistoryPrice", string.Empty);
            // The detail ID is always added to the select list, whatever the column set contains.
            selectField = selectField + ",OutSourceExpenseVoucherDetailDTO.ID";
            string[] fieldList = selectField.Split(',');
            List<string> list=new List<string>();
            if (fieldList!=null && fieldList.Length>0)
            {
                // Each field whose text contains SequenceNumber is dropped, so
                // "A,X.SequenceNumber,C" becomes "A,C", and the column is filled locally below.
                for (int i = 0; i < fieldList.Length; i++)
                {
                    if (!fieldList[i].Contains("SequenceNumber"))
                    {
                        list.Add(fieldList[i]);
                    }
                }
            }

            selectField = string.Join(",", list);
            //老的方式，使用含有不再使用字段的服务（将序号返回默认为0），对此字段默认值及排序处理
            UFTable table = outSourceExpenseVoucher.FindHistoryPrice(filter, selectField, isMergeByTaxPrice, isUseSubUnit);
            DataTable dataTable = table.DataTable;

            // Columns.Add with only a name makes a string column, so the row numbers are then
            // stored as text.
            if (!dataTable.Columns.Contains("SequenceNumber"))
            {
                dataTable.Columns.Add("SequenceNumber");
            }
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                // Rows are numbered 1..n in the order the service returned them.
                for (int i = 0; i < dataTable.Rows.Count;i++ )
                {
                    dataTable.Rows[i]["SequenceNumber"] = i + 1;
                }
            }

            //绑定数据
            GridDoc1.DataSource = dataTable;
            GridDoc1.DataBind();
            // The summary is computed from the same bound table, so it covers exactly the rows
            // shown.
            SetFootValue(dataTable, isMergeByTaxPrice);
        }

        /// <summary>
        /// 计算和设置最高价，最低价，平均价和最近一次的单价
        /// </summary>
        /// <param name="data">数据源</param>
        /// <param name="isMergeByTaxPrice">是否按含税价合并</param>
        private void SetFootValue(DataTable data, bool isMergeByTaxPrice)
        {
            decimal? topPrice = 0.0M, minPrice = 0.0M, avgPrice = 0.0M, lastPrice = 0.0M;
            int maxTraceNumber = 0;
            string columnName = "OrigDiscountPrice";
            if (isMergeByTaxPrice)
            {
                columnName = "OrigTaxPrice";
            }
            decimal? pricetotle = 0;
            int count = 0;
            // The highest and lowest values start from the first row, not from 0; otherwise
            // all-positive prices would always give a lowest of 0. For prices 5, 3 and 8 the
            // result is highest 8 and lowest 3, and an empty table leaves every value at 0.
            if (data.Rows.Count > 0)
            {
                // A DBNull first row counts as 0 for highest and lowest, as it does in the loop
                // below.
                topPrice = (data.Rows[0][columnName] as decimal?) ?? 0.0M;
                minPrice = (data.Rows[0][columnName] as decimal?) ?? 0.0M;
                avgPrice = data.Rows[0][columnName] as decimal?;
                lastPrice = data.Rows[0][columnName] as decimal?;
            }
            foreach (DataRow dr in data.Rows)
            {
                decimal? prc = 0.0M;
                if (dr[columnName] == DBNull.Value)
                {
                    prc = 0.0M;
                }
                // The as-cast gives null for DBNull or a non-decimal value, and the next line
                // turns that into 0, so such rows count as 0 in the sum and the average.
                prc = dr[columnName] as decimal?;
                prc = ((decimal?)(prc == null ? 0.0M : prc));
                if (prc > topPrice)
                {
                    topPrice = prc;
                }
                if (prc < minPrice)
                {
                    minPrice = prc;
                }

                int traceNumber = 0;
                if (dr["Tracenumber"] != DBNull.Value)
                {
                    traceNumber = int.Parse(dr["Tracenumber"].ToString());
                }
                // The latest price belongs to the row with the largest Tracenumber, and with >= a
                // later row wins ties. For trace numbers 2, 5, 5 with prices 10, 20, 30 the latest
                // is 30. A DBNull trace number counts as 0, and text that is not an integer makes
                // int.Parse throw.
                if (traceNumber >= maxTraceNumber)
                {
                    maxTraceNumber = traceNumber;
                    lastPrice = prc;
                }

                pricetotle = pricetotle + prc;
                count++;
            }

            // The average divides the sum by every row counted, for example (5+3+8)/3, and is
            // formatted here, which is why its label is not formatted again.
            if (count != 0)
            {
                avgPrice = Ufida.T.SCM.Base.SCMFormat.FormatPrice(pricetotle / count);
            }

            this.lblHighestPrice.Text = Ufida.T.SCM.Base.SCMFormat.FormatPrice(topPrice).ToString();
            this.lblLowestPrice.Text = Ufida.T.SCM.Base.SCMFormat.FormatPrice(minPrice).ToString();
            this.lblMostPrice.Text = Ufida.T.SCM.Base.SCMFormat.FormatPrice(lastPrice).ToString();
            this.lblAvgPrice.Text = avgPrice.ToString();
            // The hidden field holds "True" or "False" for client script to read.
            this.hdnIsMergeByTaxPrice.Value = isMergeByTaxPrice.ToString();
            if (isMergeByTaxPrice)
            {
                this.TipMessage.Text = this.GetGlobalResourceObject("PU", "HistoryPriceTipTax").ToString();
            }
            else
            {
                this.TipMessage.Text = this.GetGlobalResourceObject("PU", "HistoryPriceTipNoTax").ToString();
            }

            var userid = SessionStateManager.GetSession<Ufida.T.EAP.DataStruct.Context.UserInfo>("UserInfo").UserID.ToString();
            var holdFunctionAuthService = ServiceFactory.getService() as IHoldFunctionAuthService;
            // The current user's Read permission on the AA4001 function is stored as "True" or
            // "False".
            this.hdnCanLookPrice.Value = holdFunctionAuthService.IsHasAuth(userid,"AA4001","Read").ToString();
        }

        [AjaxMethod]
        public void GridColumnResized(string gridName, string strColName, int strColWidth)
        {
            // The width is saved for the current user under the OMHistoryPrice column set, which
            // InitPage reads on the next opening.
            ColumnSetHelp.ChangeGridColumnWidth(BusinessContext.Current.UserInfo.UserID, "OMHistoryPrice", strColName, strColWidth);
        }

       
    }
}
