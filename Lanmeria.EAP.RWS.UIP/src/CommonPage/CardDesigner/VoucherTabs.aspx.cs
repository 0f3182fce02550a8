/*
 * Lets the user choose, per voucher, which tabs and tables are shown and what titles they carry.
 * On the first request the page builds the grid's columns, styles it and fills it from the voucher
 * service's VoucherInfo for the requested voucherName. On every request it writes that name into a
 * client script variable. Save, called through AjaxPro, receives the edited grid as a JSON object,
 * turns it into a DataTable and writes each row back as a tab or table setting, then resets the
 * voucher. Rows are read by column position, so NewTable, InitGrid, LoadGridData and Save must
 * keep the same column order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.EAP.UIP;
using Ufida.T.EAP.VServices;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.WebControls.Grid;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.CardDesigner
{
    [AjaxNamespace("CommonPage_CardDesigner_VoucherTabs")]
    public class VoucherTabs : BasePage
    {
        /// <summary>
        /// Added to the page's controls in Page_PreLoad; Page_Load configures and fills it only on
        /// the first request.
        /// </summary>
        private readonly TongGrid grid = new TongGrid
        {
            ID = "grid"
        };
        /// <summary>
        /// Set from the request in every Page_Load and used by LoadGridData and RegisterScript.
        /// </summary>
        String voucherName = String.Empty;

        protected override void Page_PreLoad()
        {
            AddControls(new Control[] { grid });
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Utility_RWS.RegisterTypeForAjax(GetType());
            // A negative Expires marks the response as already expired, so the browser refetches
            // the page instead of showing a cached grid.
            Response.Expires = -1;

            voucherName = HttpGetter.GetString("voucherName");

            // Columns, styling and data are set only on the first request; postbacks skip all
            // three.
            if (!IsPostBack)
            {
                InitGrid();
                SetGirdStatus();
                LoadGridData();
            }

            // Runs on postbacks as well, so the client variable is present on every rendered page.
            RegisterScript();
        }

        /// <summary>
        /// 设置GridView的属性
        /// </summary>
        private void SetGirdStatus()
        {
            grid.Height = 225;
            grid.ReadOnly = false;
            grid.FillMargins = false;
            grid.RowHeaderVisible = true;
            grid.Width = 380;
            grid.ActiveCellColor = System.Drawing.Color.FromName("LightSteelBlue");
            grid.ClientRuntimePath = string.Empty;
            grid.ContainerID = string.Empty;
            grid.CssPath = string.Empty;
            grid.CurrentColumnName = string.Empty;
            grid.CurrentRowIndex = -1;
            grid.FrozenAlternatingCellStyleName = "frozenCellStyle";
            grid.FrozenAlternatingRowStyleName = "frozenRowStyle";
            grid.FrozenCellStyleName = "frozenCellStyle";
            grid.FrozenMultirowHeaderXml = string.Empty;
            grid.FrozenRowStyleName = "frozenRowStyle";
            grid.FrozenTotalCellStyleName = "frozenCellStyle";
            grid.FrozenTotalRowStyleName = "frozenRowStyle";
            grid.ImgPath = string.Empty;
            grid.MouseOverRowStyleName = string.Empty;
            grid.SelectedRowStyleName = string.Empty;
            grid.StatusBarVisible = false;
            grid.ShowPopToolBar = false;
            grid.AfterLoadGrid = "AfterLoadGrid";
        }

        private void RegisterScript()
        {
            // JavaScriptStringEncode escapes quotes and backslashes, so a voucher name containing
            // an apostrophe cannot end the single-quoted literal early.
            this.Page.RegisterClientScriptBlock("VoucherTabs",
                                                "<script type='text/javascript'>var voucherName = '" + HttpUtility.JavaScriptStringEncode(voucherName) +
                                                "'</script>");
        }

        /// <summary>
        /// Column keys and order mirror NewTable. Only OriginalName (read-only), visible and
        /// DisplayName are shown to the user; the other columns are hidden.
        /// </summary>
        private void InitGrid()
        {
            var paOid = new TextBoxColumn("ID", "ID");
            paOid.Visible = false;
            grid.AddColumn(paOid);

            var itemCode = new TextBoxColumn("OriginalName", "原始名称");
            itemCode.ReadOnly = true;
            itemCode.Width = new Unit(130);
            grid.AddColumn(itemCode);

            var visible = new CheckBoxColumn("visible", "是否显示");
            visible.HorizontalAlign = HorizontalAlign.Center;
            visible.Width = new Unit(100);
            grid.AddColumn(visible);

            var displayName = new TextBoxColumn("DisplayName", "显示名称");
            displayName.Width = new Unit(100);
            // Display names are limited to 30 characters and may not be left empty.
            displayName.MaxLength = 30;
            displayName.AllowNull = false;
            grid.AddColumn(displayName);

            var isVoucherTab = new CheckBoxColumn("isVoucherTab", "是否显示");
            isVoucherTab.Visible = false;
            grid.AddColumn(isVoucherTab);

            var isSumDetail = new CheckBoxColumn("isSumDetail", "是否汇总页签");
            isSumDetail.HorizontalAlign = HorizontalAlign.Center;
            isSumDetail.Width = new Unit(100);
            isSumDetail.Visible = false;
            grid.AddColumn(isSumDetail);

            var isReadOnly = new CheckBoxColumn("isReadOnly", "是否只读");
            isReadOnly.HorizontalAlign = HorizontalAlign.Center;
            isReadOnly.Width = new Unit(100);
            isReadOnly.Visible = false;
            grid.AddColumn(isReadOnly);
        }

        /// <summary>
        /// Final row order is: allowed non-footer tabs in vi.Tabs order, then tables of type Table,
        /// then PopupTable, then ChildTable or PopupChildTable, and finally the footer tab row.
        /// </summary>
        private void LoadGridData()
        {
            DataTable dt = NewTable();

            // The result is dereferenced directly, so the service must return a VoucherInfo for
            // this name.
            VoucherInfo vi = (ServiceFactory.getService() as IVoucherService).getVoucherInfo(voucherName);

            // Holds a footer tab's row outside the loop so it can be appended after all tables; a
            // later footer tab overwrites it.
            DataRow dr = null;

            IList<DataRow> rowPopupTable = new List<DataRow>();
            IList<DataRow> rowPopupChildTable = new List<DataRow>();

            foreach (TabInfo tab in vi.Tabs)
            {
                // Tabs whose title equals one resource string, or contains another, are left out
                // of the grid entirely.
                if (tab.Title == ResourceHelper.GetResourceValue("Voucher", "Voucher8007") ||
                    tab.Title.Contains(ResourceHelper.GetResourceValue("Voucher", "Voucher8008")))//单据和单据模板这两个页签 以及编辑页签，不显示到窗体上 BD1400005515-从单据服务中获取
                    continue;

                if (tab.FootTab)
                {
                    dr = dt.NewRow();
                    dr[0] = tab.ID.ToString();
                    dr[1] = tab.OriginalTitle;
                    dr[2] = tab.Visible;
                    dr[3] = tab.Title;
                    dr[4] = true;
                    dr[5] = false;
                    // object.Equals matches only a value equal to the string "true"; a boxed bool
                    // true or the string "True" leaves the row writable.
                    if (object.Equals(tab.GetDynamicFieldValue("ReadOnly"), "true"))
                    {
                        dr[6] = true;
                    }
                    else
                    {
                        dr[6] = false;
                    }
                }
                else
                {
                    //是否允许用户自定义
                    if (tab.GetDynamicFieldValue("allowUserDef") == null ||
                        !string.Equals(tab.GetDynamicFieldValue("allowUserDef").ToString(), "false",
                                       StringComparison.OrdinalIgnoreCase))
                    {
                        if ((object)tab.GetDynamicFieldValue("allowUserDef") == (object)"false")//录入中不允许用户自定义显示的挡板加过滤
                            continue;

                        // Reached when allowUserDef is absent, or when its text is anything other
                        // than false in any casing. For example, "FALSE" drops the tab, while "no"
                        // keeps it.
                        DataRow drTab = dt.NewRow();
                        drTab[0] = tab.ID.ToString();
                        drTab[1] = tab.OriginalTitle;
                        drTab[2] = tab.Visible;
                        drTab[3] = tab.Title;
                        // isVoucherTab true makes Save route this row to the tab setters.
                        // isSumDetail is set to true only for tables.
                        drTab[4] = true;
                        drTab[5] = false;
                        if (object.Equals(tab.GetDynamicFieldValue("ReadOnly"), "true"))
                        {
                            drTab[6] = true;
                        }
                        else
                        {
                            drTab[6] = false;
                        }
                        dt.Rows.Add(drTab);
                    }
                }
            }

            foreach (TableInfo tableInfo in vi.Tables)
            {
                var drTable = dt.NewRow();
                drTable[0] = tableInfo.ID.ToString();
                drTable[1] = tableInfo.OriginalTitle;
                drTable[2] = tableInfo.Visible;
                drTable[3] = tableInfo.Title;
                // isVoucherTab false makes Save route this row to the table setters.
                drTable[4] = false;
                drTable[5] = false;
                if (object.Equals(tableInfo.GetDynamicFieldValue("ReadOnly"), "true"))
                {
                    drTable[6] = true;
                }
                else
                {
                    drTable[6] = false;
                }
                if (tableInfo.IsSumDetail)
                {
                    drTable[5] = true;
                }
                //是否允许用户自定义
                if (tableInfo.GetDynamicFieldValue("allowUserDef") == null ||
                    !string.Equals(tableInfo.GetDynamicFieldValue("allowUserDef").ToString(), "false",
                                   StringComparison.OrdinalIgnoreCase))
                {
                    // Same allowUserDef filter as for tabs. A table of any other TableType is
                    // dropped even when allowed. Plain tables are added at once; the other kinds
                    // are buffered so they follow all plain tables.
                    if (tableInfo.TableType == "Table")
                    {
                        dt.Rows.Add(drTable);
                    }
                    else if (tableInfo.TableType == "PopupTable")
                    {
                        rowPopupTable.Add(drTable);
                    }
                    else if (tableInfo.TableType == "ChildTable" || tableInfo.TableType == "PopupChildTable")
                    {
                        rowPopupChildTable.Add(drTable);
                    }
                }
            }

            //弹出表追加到表身表格之后，使排序与明细卡片的顺序一致
            foreach (DataRow tableInfo in rowPopupTable)
            {
                dt.Rows.Add(tableInfo);
            }

            //如果有弹出子表则追加内容
            foreach (DataRow tableInfo in rowPopupChildTable)
            {
                dt.Rows.Add(tableInfo);
            }

            // Appended last so the footer tab sits below every table. No such row exists when the
            // voucher has no footer tab.
            if (dr != null)
            {
                dt.Rows.Add(dr);

            }

            grid.DataSource = dt;
        }

        /// <summary>
        /// 创建列表模板
        /// </summary>
        /// <returns></returns>
        private DataTable NewTable()
        {
            // LoadGridData and Save address these columns by index, so adding or reordering a
            // column shifts both of them.
            DataTable dt = new DataTable
            {
                Columns = { 
                    { "ID", typeof(String) }, 
                    { "OriginalName", typeof(String) }, 
                    { "visible", typeof(Boolean) }, 
                    { "DisplayName", typeof(String) }, 
                    { "isVoucherTab", typeof(Boolean) }, 
                    { "isSumDetail", typeof(Boolean) }, 
                    { "isReadOnly", typeof(Boolean) }
                }
            };

            return dt;
        }

        /// <summary>
        /// Uses its voucherName parameter rather than the field. Returns true whenever it
        /// completes; a failing conversion or service call throws rather than returning false.
        /// </summary>
        [AjaxMethod]
        public bool Save(string voucherName, JavaScriptObject dtAjax)
        {
            // Rows are read by position below (0 ID, 2 visible, 3 display name, 4 isVoucherTab),
            // so the converted table must keep NewTable's column order.
            var dt = ConvertJSON.ConvertJSONObjectToDataTable(dtAjax);
            var voucherService = ServiceFactory.getService() as IVoucherService;

            //页签、表身
            foreach (DataRow item in dt.Rows)
            {
                // Only visibility and title are written back; the isSumDetail and isReadOnly
                // values in the row are ignored.
                if (Convert.ToBoolean(item[4]))//是否单据页签一列判断
                {
                    voucherService.SetTabVisible(item[0], Convert.ToBoolean(item[2]));
                    voucherService.SetTabTitle(item[0], item[3].ToString());
                }
                else
                {
                    voucherService.SetTableVisible(item[0], Convert.ToBoolean(item[2]));
                    voucherService.SetTableTitle(item[0], item[3].ToString());
                }
            }


            // Runs once, after every row has been written.
            VoucherHelper.ResetVoucher(voucherName);

            return true;
        }
    }
}
